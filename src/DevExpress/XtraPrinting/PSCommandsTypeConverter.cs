/*
 * Provides export and send command converters whose lists come from PSCommandHelper with the XPS
 * command removed. Each static constructor filters the source list once and stores the result in a
 * static array, which Commands returns for every instance.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting.Native;

namespace DevExpress.XtraPrinting {
	public class PSCommandsExportTypeConverter : PSCommandsTypeConverter {
		private static readonly PrintingSystemCommand[] commands;
		static PSCommandsExportTypeConverter() {
			List<PrintingSystemCommand> commandList = new List<PrintingSystemCommand>();
			foreach (PrintingSystemCommand command in PSCommandHelper.ExportCommands)
				if(command != PrintingSystemCommand.ExportXps)
					commandList.Add(command);
			// Commands hands out this same array each time, so a caller that changes its elements
			// changes them for all users.
			commands = commandList.ToArray();
			commandList.Clear();
		}
		protected override PrintingSystemCommand[] Commands { get { return commands; } }
	}
	public class PSCommandsSendTypeConverter : PSCommandsTypeConverter {
		private static readonly PrintingSystemCommand[] commands;
		static PSCommandsSendTypeConverter() {
			List<PrintingSystemCommand> commandList = new List<PrintingSystemCommand>();
			foreach (PrintingSystemCommand command in PSCommandHelper.SendCommands)
				if(command != PrintingSystemCommand.SendXps)
					commandList.Add(command);
			commands = commandList.ToArray();
			commandList.Clear();
		}
		protected override PrintingSystemCommand[] Commands { get { return commands; } }
	}
}
