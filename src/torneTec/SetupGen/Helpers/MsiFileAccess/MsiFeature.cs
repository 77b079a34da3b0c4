#region Using Directives

#region .Net Namespaces
using System;
using System.Text.RegularExpressions;
#endregion

using torneTec.SetupGen.Helpers.Logging;

#endregion

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
  /// <summary>
  /// Represents the features of a MSI.
  /// </summary>
  public class MsiFeature
  {
    /// <summary>
    /// Holds the possible values of the attributes field in a MSI.
    /// </summary>
    /// <remarks>
    /// For a detailed description of the different MSI table entries see the 
    /// Microsoft Installer SDK.
    /// The values and documentation has been copied from there.
    /// </remarks>
    [Flags]
    public enum MsiFeatureAttributes : short
    {
      /// <summary>
      /// Always install the feature locally.
      /// </summary>
      msidbFeatureAttributesFavorLocal = (0x0000),

      /// <summary>
      /// Always run the feature from the package source.
      /// </summary>
      msidbFeatureAttributesFavorSource = (0x0001),

      /// <summary>
      /// Features that are not explicitly selected on the command line 
      /// revert to their parent selection or remain unselected if they have 
      /// no parent.
      /// </summary>
      msidbFeatureAttributesFollowParent = (0x0002),

      /// <summary>
      /// The installation destination defaults to advertisement instead of 
      /// installation. This state is remembered across re-installs and 
      /// upgrades of a product.
      /// </summary>
      msidbFeatureAttributesFavorAdvertise = (0x0004),

      /// <summary>
      /// Removes the feature from its feature tree hierarchy. The feature 
      /// will never be advertised or installed.
      /// </summary>
      msidbFeatureAttributesDisallowAdvertise = (0x0008),

      /// <summary>
      /// Prevents the feature from becoming absent. The feature cannot be 
      /// deselected, even when the Custom Action or Browse button is 
      /// clicked.
      /// </summary>
      msidbFeatureAttributesUIDisallowAbsent = (0x0010),

      /// <summary>
      /// Advertise prompts a user with What's This? dialog text when the 
      /// feature is unavailable.
      /// (Use After installing Windows Installer version 1.1 or later.)
      /// </summary>
      msidbFeatureAttributesNoUnsupportedAdvertise = (0x0020),

      /// <summary>
      /// All above values ORed together.
      /// </summary>
      AllmsidbFeatureAttributes = 
        msidbFeatureAttributesFavorLocal |
        msidbFeatureAttributesFavorSource |
        msidbFeatureAttributesFollowParent |
        msidbFeatureAttributesFavorAdvertise |
        msidbFeatureAttributesDisallowAdvertise |
        msidbFeatureAttributesUIDisallowAbsent |
        msidbFeatureAttributesNoUnsupportedAdvertise
    }

    /// <summary>
    /// Contains the size of all files in the feature in bytes.
    /// </summary>
    private Int64 m_Size;
    /// <summary>
    /// Gets or sets the size of all files in the feature in bytes.
    /// </summary>
    /// <value>
    /// The size of all files in the feature in bytes. 
    /// Must be a value greater than or equal to zero.
    /// </value>
    /// <remarks>
    /// If a value less than zero is tried to be set, 0 is used instead and a
    /// warning is logged.
    /// </remarks>
    public Int64 Size
    {
      get
      {
        return m_Size;
      }
      set
      {
        // Zero is accepted, so an empty feature is a valid size. Only negative values fall through
        // to the warning.
        if (0 <= value)
        {
          m_Size = value;
        }
        else
        {
          // A negative size is clamped rather than rejected, so the setter never throws. The
          // FeatureID in the message is whatever value it holds at the time of the call, which may
          // still be the empty default.
          Log.Logger.Warn("Can't set size of feature \"{0}\" to a negative " +
            "value ({1}). Using 0 instead.", this.FeatureID, value);
          m_Size = 0;
        }
      }
    }

    /// <summary>
    /// A string that uniquely identifies the feature to Windows Installer. 
    /// A 32-character subset of the string is projected into the registry as 
    /// part of the descriptor by which advertised products or features are 
    /// identified.
    /// </summary>
    public string FeatureID = string.Empty;
    /// <summary>
    /// Optional key of a parent record in the same table. If the parent is not 
    /// selected, then the record will not be installed. Null if not set.
    /// </summary>
    public string Feature_Parent = string.Empty;
    /// <summary>
    /// Short text identifying a visible feature item.
    /// </summary>
    public string Title = string.Empty;
    /// <summary>
    /// Longer descriptive text describing a visible feature item.
    /// </summary>
    public string Description = string.Empty;
    /// <summary>
    /// The name of the Directory that can be configured by the UI. A null value
    /// will not allow modifying this target.
    /// </summary>
    public string Directory_ = string.Empty;
    /// <summary>
    /// A 16-bit integer used to specify default ordering among siblings. Kept as 
    /// an int for compatibility; however the upper 16 bits would be ignored.
    /// </summary>
    public int Display;
    /// <summary>
    /// The install level for the feature. Features with this level will be 
    /// installed by default.
    /// </summary>
    public int Level;
    /// <summary>
    /// The attribute flags of the feature.
    /// </summary>
    public MsiFeatureAttributes Attributes;


    /// <summary>
    /// Extracts a Guid from a feature Id string if it contains a Guid. The 
    /// featureId must consist of an underscore, followed by a 32-character 
    /// hexadecimal Guid string and a 4-digit counter.
    /// </summary>
    /// <param name="featureId">FeatureID (e.g. 
    /// "_EBC666B7EDBF42C2B0192B7F714B41F70009").</param>
    /// <param name="featureGuid">When the method returns this parameter contains
    /// the <see cref="System.Guid"/> that was extracted from the FeatureID as
    /// a string, or <see cref="Guid.Empty"/> if no Guid could be extracted.
    /// </param>
    /// <returns>True, if a valid Guid could be extracted.</returns>
    public static bool FeatureIdToGuid(string featureId, out Guid featureGuid)
    {
      try
      {
        // The anchors ^ and $ require the whole key to match: an underscore, exactly 32 hex
        // digits, then exactly 4 decimal digits, 37 characters in all. Any prefix, suffix, dashes
        // or braces cause a plain false. A null featureId makes Regex.Match throw, and the catch
        // below turns that into false.
        Match varMatch = Regex.Match(featureId, @"^_([0-9a-fA-F]{32})[0-9]{4}$");
        if (varMatch.Success)
        {
          // Group 1 holds only the 32 hex digits, not the counter. For
          // "_EBC666B7EDBF42C2B0192B7F714B41F70009" this gives "EBC666B7EDBF42C2B0192B7F714B41F7",
          // and "0009" is dropped.
          string guidString = varMatch.Groups[1].ToString();
          // The Guid constructor accepts 32 contiguous hex digits without dashes, which is the
          // shape the pattern has already guaranteed.
          featureGuid = new Guid(guidString);
          return true;
        }
        else
        {
          // The out parameter must be assigned on every path. Guid.Empty here marks a key that
          // does not have the expected shape, which is not treated as an error.
          featureGuid = Guid.Empty;
        }
      }
      catch (Exception ex)
      {
        // Failures are logged and swallowed so that a bad key never escapes to the caller. The
        // caller only sees false together with Guid.Empty.
        Log.Logger.Error(
          "Ignoring exception \"{0}\" while extracting Guid from featureId "
          + "\"{1}\".", ex.Message, featureId);
        Log.FullStackTrace(ex);
        featureGuid = Guid.Empty;
      }

      // This point is reached both on a failed match and after a caught exception. Only the
      // successful path returns true.
      return false;
    }
  }
}
