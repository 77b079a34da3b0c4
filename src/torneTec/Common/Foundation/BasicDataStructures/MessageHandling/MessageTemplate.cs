/*
 * Turns templates into text messages. A string template with %name% markers is split into a list
 * of part functors. Each part maps an argument lookup (name to object) to a piece of the message,
 * and Apply appends the pieces in order. Templates come either from a plain string or from an XML
 * node read by the SimpleInterpreter, whose Text attribute parts come before its interpreted
 * children. A separate format element yields a functor that applies one format string to each
 * child's looked-up value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;

namespace torneTec.Common.Foundation.BasicDataStructures.MessageHandling {
	internal class MessageTemplate : IFunctor<IFunction<string, object>, object> {
		public static void ParseStringTemplate(string sT, VoidFunctor<Functor<IFunction<string, object>, object>> adder) {
			int index = 0;
			int oldIndex = 0;
			// Each pass handles literal text before a marker, then the marker pair itself. For
			// example, "a%x%b" yields the parts "a", the lookup of "x" and "b".
			while((index = sT.IndexOf('%', oldIndex)) >= 0) {
				if(oldIndex != index) {
					string s = sT.Substring(oldIndex, index - oldIndex);
					adder(f => s);
				}
				int indexEnd = sT.IndexOf('%', index + 1);
				// An opening % with no closing one throws, passing the template and the marker
				// position.
				if(indexEnd < 0) {
					throw new ExceptionBase("String template has unbalanced '%'", null, sT, index);
				}
				// Two adjacent markers, as in "%%", produce a literal percent sign.
				if(indexEnd == (index + 1)) {
					adder(f => "%");
				} else {
					// The text between the markers is the argument name, looked up only when the
					// message is applied.
					string childName = sT.Substring(index + 1, indexEnd - index - 1);
					adder(f => f.Apply(childName));
				}
				oldIndex = indexEnd + 1;
			}
			// Literal text after the last marker is kept as a final part.
			if(oldIndex < sT.Length) {
				string rest = sT.Substring(oldIndex);
				adder(f => rest);
			}
		}

		public static IFunctor<IFunction<string, object>, object> ParseStringTemplate(string sT) {
			var list = new List<Functor<IFunction<string, object>, object>>();
			ParseStringTemplate(sT, list.Add);
			return new MessageTemplate(list);
		}

		public static object InterpretMessageTemplate(XmlNode node, SimpleInterpreter.SimpleInterpreter sI) {
			List<Functor<IFunction<string, object>, object>> list = new List<Functor<IFunction<string, object>, object>>();
			var textValue = sI.GetStringAttribute(node, "Text", null);
			if(textValue != null) {
				ParseStringTemplate(textValue, list.Add);
			}
			var children = sI.GetInterpretAllChildren(node);
			foreach(var child in children) {
				// A plain functor is added as is, and an IFunctor is wrapped. Any other child
				// becomes a constant part, which StringBuilder.Append turns into its string form.
				if(child is Functor<IFunction<string, object>, object>) {
					list.Add((Functor<IFunction<string, object>, object>)child);
				} else if(child is IFunctor<IFunction<string, object>, object>) {
					list.Add((f => ((IFunctor<IFunction<string, object>, object>)child).Apply(f)));
				} else {
					list.Add(args => child);
				}
			}
			return new MessageTemplate(list);
		}

		public static object InterpretFormatArgTemplate(XmlNode node, SimpleInterpreter.SimpleInterpreter sI) {
			string format = sI.GetStringAttribute(node, "Format", null);
			if(format == null) {
				throw new ExceptionBase("Not Format provided", null, node);
			}
			object[] children = sI.GetInterpretAllChildren(node);
			var f = new Functor<IFunction<string, object>, object>(
				args => {
					var b = new StringBuilder();
					// Each child's string form is the argument name, and the results are joined
					// with no separator. For example, Format "{0};" with children a and b gives
					// "va;vb;".
					foreach(object a in children) {
						string s = a.ToString();
						object o = args.Apply(s);
						b.AppendFormat(format, o);
					}
					return b.ToString();
				});
			return f;
		}

		IEnumerable<Functor<IFunction<string, object>, object>> messageParts;

		public MessageTemplate(IEnumerable<Functor<IFunction<string, object>, object>> eN) {
			messageParts = eN;
		}
		/// <summary>
		/// The parts are enumerated afresh on every call, so each message reflects the current
		/// argument values.
		/// </summary>
		public object Apply(IFunction<string, object> args) {
			var b = new StringBuilder();
			foreach(var mP in messageParts) {
				b.Append(mP(args));
			}
			return b.ToString();
		}
	}
}
