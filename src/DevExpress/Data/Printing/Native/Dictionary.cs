/*
 * Declares an empty generic class named Dictionary that holds no members.
 */
using System.Collections.Generic;
namespace DevExpress.Data.Printing.Native {
	class Dictionary <T> {
	}
}
