/*
 * Enumerates a signal chain as one flat sequence: column by column, each block, then, if enabled,
 * the pins of its left and right pin forests, with each pin followed by its connections.
 * Enumeration is lazy, so the chain is read only while the enumerator advances, and disposing
 * clears the chain reference.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
	using System;
	using System.Collections;
	using torneTec.Common.Foundation.BasicDataStructures.Misc;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;

	/// <summary>
	/// An enumerable for a signal chain.
	/// PreCond: The forest provided must be ensured to not change while enumerating
	/// TopNodes and Children must be wellfounded 
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class SignalChainEnumerable<T> : DisposableBase, IEnumerable<T>
	{
		private ISignalChain<T> m_SignalChain;
		private bool m_LeftHierarchy;
		private bool m_RightHierarchy;

		public SignalChainEnumerable(ISignalChain<T> sC)
			: this(sC, true, true)
		{
		}

		public SignalChainEnumerable(ISignalChain<T> sC, bool leftHier, bool rightHier)
		{
			m_SignalChain = sC;
			m_LeftHierarchy = leftHier;
			m_RightHierarchy = rightHier;
		}

		/// <summary>
		/// Take a block B whose left pin forest yields P1 with connections C1 and C2: the order is
		/// B, P1, C1, C2, then the next left pin, and only after all left pins the right pins.
		/// Nothing is de-duplicated, so an element reached from two pins is yielded twice.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			int n = m_SignalChain.NumberOfColumns;
			for (int i = 0; i < n; i++)
			{
				IEnumerable<T> blocks = m_SignalChain.BlocksOfColumn(i);
				foreach (T block in blocks)
				{
					yield return block;
					if (m_LeftHierarchy)
					{
						IForest<T> pinForest = m_SignalChain.LeftPinsOfBlock(block);
						IEnumerable<T> pins = new ForestDepthFirstEnumerable<T>(pinForest);
						foreach (T p in pins)
						{
							yield return p;
							IEnumerable<T> cncts = m_SignalChain.ConnectionsOfPin(p);
							foreach (T cnct in cncts)
							{
								yield return cnct;
							}
						}
					}
					if (m_RightHierarchy)
					{
						IForest<T> pinForest = m_SignalChain.RightPinsOfBlock(block);
						IEnumerable<T> pins = new ForestDepthFirstEnumerable<T>(pinForest);
						foreach (T p in pins)
						{
							yield return p;
							IEnumerable<T> cncts = m_SignalChain.ConnectionsOfPin(p);
							foreach (T cnct in cncts)
							{
								yield return cnct;
							}
						}
					}
				}
			}
		}


		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override void Dispose()
		{
			base.Dispose();
			m_SignalChain = null;
		}
	}
}
