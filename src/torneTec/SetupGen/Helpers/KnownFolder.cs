/*
 * Declares a small helper type whose only content is a nested enum that maps the Windows shell
 * CSIDL special-folder names to their numeric identifiers, so callers can pass or compare those
 * identifiers by name.
 */
namespace torneTec.SetupGen.Helpers {
  public class KnownFolder {
    #region "Constructor & Destructor"
    /// <summary>
    /// Holds no state; the enum is nested, so it is reached as KnownFolder.SpecialFolderCSIDL
    /// without creating an instance.
    /// </summary>
    public KnownFolder() { }
    #endregion

    #region "public functions"
    /// <summary>
    /// Values are not contiguous: 0x000c to 0x000f have no member. Casting an int in that range
    /// gives a value with no matching name, so code that switches on or prints this enum should not
    /// assume every number in range has a member.
    /// </summary>
    public enum SpecialFolderCSIDL {
      CSIDL_DESKTOP = 0x0000,
      CSIDL_INTERNET = 0x0001,
      CSIDL_PROGRAMS = 0x0002,
      CSIDL_CONTROLS = 0x0003,
      CSIDL_PRINTERS = 0x0004,
      CSIDL_PERSONAL = 0x0005,
      CSIDL_FAVORITES = 0x0006,
      CSIDL_STARTUP = 0x0007,
      CSIDL_RECENT = 0x0008,
      CSIDL_SENDTO = 0x0009,
      CSIDL_BITBUCKET = 0x000a,
      CSIDL_STARTMENU = 0x000b,
      CSIDL_DESKTOPDIRECTORY = 0x0010,
      CSIDL_DRIVES = 0x0011,
      CSIDL_NETWORK = 0x0012,
      CSIDL_NETHOOD = 0x0013,
      CSIDL_FONTS = 0x0014,
      CSIDL_TEMPLATES = 0x0015,
      CSIDL_COMMON_STARTMENU = 0x0016,
      CSIDL_COMMON_PROGRAMS = 0X0017,
      CSIDL_COMMON_STARTUP = 0x0018,
      CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019,
      CSIDL_APPDATA = 0x001a,
      CSIDL_PRINTHOOD = 0x001b,
      CSIDL_LOCAL_APPDATA = 0x001c,
      CSIDL_ALTSTARTUP = 0x001d,
      CSIDL_COMMON_ALTSTARTUP = 0x001e,
      CSIDL_COMMON_FAVORITES = 0x001f,
      CSIDL_INTERNET_CACHE = 0x0020,
      CSIDL_COOKIES = 0x0021,
      CSIDL_HISTORY = 0x0022,
      CSIDL_COMMON_APPDATA = 0x0023,
      CSIDL_WINDOWS = 0x0024,
      CSIDL_SYSTEM = 0x0025,
      CSIDL_PROGRAM_FILES = 0x0026,
      CSIDL_MYPICTURES = 0x0027,
      CSIDL_PROFILE = 0x0028,
      CSIDL_SYSTEMX86 = 0x0029,
      CSIDL_PROGRAM_FILESX86 = 0x002a,
      CSIDL_PROGRAM_FILES_COMMON = 0x002b,
      CSIDL_PROGRAM_FILES_COMMONX86 = 0x002c,
      CSIDL_COMMON_TEMPLATES = 0x002d,
      CSIDL_COMMON_DOCUMENTS = 0x002e,
      CSIDL_COMMON_ADMINTOOLS = 0x002f,
      CSIDL_ADMINTOOLS = 0x0030,
      CSIDL_CONNECTIONS = 0x0031
    }
    #endregion
  }
}
