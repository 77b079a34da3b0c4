using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

namespace torneTec.SetupGen.PackageDB
{
  /// <summary>
  /// Represents the package of an expansion.
  /// </summary>
  [Serializable()]
  [XmlRootAttribute(IsNullable = false)]
  public class PackageXml
  {
    /// <summary>
    /// Max length of the uiname given by length.
    /// </summary>
    public const int UINameMaxLength=64;
    /// <summary>
    /// Max length of the UIDescription.
    /// </summary>
    public const int UIDescriptionMaxLength=255;
    /// <summary>
    /// Max length of the ExpansionID.
    /// </summary>
    public const int ExpansionIDMaxLength=64;

    /// <summary>
    /// constructor for serialzier
    /// </summary>
    protected PackageXml()
    {
      // Parameterless constructor for serializer
      this.Visible = null;
      // Null marks the flag as unspecified, so a freshly deserialized instance without these
      // elements reports them as null rather than false.
      this.Shared = null;
      this.Permanent = null;
    }

    /// <summary>
    /// constructor, which initialize this instance out of the <see cref="Package"/> instance.
    /// </summary>
    /// <param name="package">The Package, from which this instance initialized.</param>
    public PackageXml(Package package)
    {
      // Each assignment runs the property setter, so a package whose UIName is null, empty or
      // longer than 64 characters makes this constructor throw, and the later fields are never
      // set.
      this.Name = package.Name;
      this.UIName = package.UIName;
      this.UIDescription = package.UIDescription;
      this.ExpansionID = package.ExpansionID;
      this.GUID = package.GUID;
      this.LicenseInformation = package.LicenseInformation;
      // Only a non-null value is copied. The field already starts as null, so a null flag stays
      // unset and is omitted from the XML.
      if (package.Visible != null)
      {
        this.Visible = package.Visible;
      }
      if (package.Permanent != null)
      {
        this.Permanent = package.Permanent;
      }
      if (package.Shared != null)
      {
        this.Shared = package.Shared;
      }

      // Each relation is wrapped in a new PackageRelationXml and appended to the list created by
      // the field initializer, so the XML copy gets its own entries.
      foreach (PackageRelation relation in package.RelatedChilds)
      {
        this.RelatedChilds.Add(new PackageRelationXml(relation));
      }
    }

    /// <summary>
    /// The name of the package.
    /// This attribute is mandatory.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        // No check is made here, so Name can be set to null or empty despite being mandatory.
        name = value;
      }
    }
    private string name = string.Empty;

    /// <summary>
    /// The UIName of the package.
    /// This section will be shown in the taskbar, when the setup runs.
    /// </summary>
    public string UIName
    {
      get
      {
        return uiName;
      }
      set
      {
        // UIName must be non-null, non-empty and at most 64 characters. For example, 64 characters
        // are accepted and 65 throw ArgumentException.
        if (value == null)
        {
          throw new ArgumentNullException("value", "UIName must not be null.");
        }
        if (string.Empty == value)
        {
          throw new ArgumentException("UIName must not be an empty string.", "value");
        }
        if (UINameMaxLength < value.Length)
        {
          throw new ArgumentException("UIName must not be longer than \"" + UINameMaxLength + "\" characters.", "value");
        }
        uiName = value;
      }
    }
    private string uiName = string.Empty;

    /// <summary>
    /// The UIDescription of the package.
    /// This section will be shown in the taskbar, when the setup runs.
    /// </summary>
    public string UIDescription
    {
      get
      {
        return uiDescription;
      }
      set
      {
        // Unlike UIName, an empty description is accepted. Only null and lengths over 255 are
        // rejected.
        if (value == null)
        {
          throw new ArgumentNullException("value", "UIDescription must not be null.");
        }
        if (UIDescriptionMaxLength < value.Length)
        {
          throw new ArgumentException("UIDescription must not be longer than \"" + UIDescriptionMaxLength + "\" characters.", "value");
        }
        uiDescription = value;
      }
    }
    private string uiDescription = string.Empty;

    /// <summary>
    /// The expansion ID of the package.
    /// It is a combination of VendorID, the Product and its version ("1.1.0", for example).
    /// Format: vendor.product:version:features
    /// This attribute is mandatory.
    /// </summary>
    public string ExpansionID
    {
      get
      {
        return expansionID;
      }
      set
      {
        // An empty ExpansionID passes. Only null and lengths over 64 characters throw.
        if (value == null)
        {
          throw new ArgumentNullException("value", "ExpansionID must not be null.");
        }
        if (ExpansionIDMaxLength < value.Length)
        {
          throw new ArgumentException("ExpansionID must not be longer than \"" + ExpansionIDMaxLength + "\" characters.", "value");
        }
        expansionID = value;
      }
    }
    private string expansionID = string.Empty;

    /// <summary>
    /// The GUID of the package.
    /// Must be renewed for new major releases.
    /// This attribute is mandatory.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public Guid GUID
    {
      get
      {
        return packageGuid;
      }
      // Any Guid is accepted, including Guid.Empty.
      set
      {
        packageGuid = value;
      }
    }
    private Guid packageGuid;

    /// <summary>
    /// Lists all License information belonging to this expansion.
    /// Normally containing just this expansion, also containing the license information of all parent and sibling expansions, if they are given in the Setup.
    /// Represents the LicenseInformation values given in the configuration TraceTypes.xml, which originally stores the licenses.
    /// </summary>
    public List<string> LicenseInformation
    {
      get
      {
        return licenseInformation;
      }
      // The given list is stored by reference, and null is accepted.
      set
      {
        licenseInformation = value;
      }
    }
    private List<string> licenseInformation = new List<string>();

    /// <summary>
    /// Determines if other expansions has a dependency to this expansion via PackageRelations.
    /// Representes the VisibleExpansion value given in the configuration TraceTypes.xml, which originally stores the license.
    /// </summary>
    public bool? Visible
    {
      get
      {
        // Returns the stored value as is: true, false or null.
        if (isVisible!= null)
        {
          if (isVisible != null)
          {
            if ((bool)isVisible)
            {
              return true;
            }
            return false;
          }
          else
          {
            return null;
          }
        }
        else
        {
          return null;
        }
      }
      set
      {
        isVisible = value;
      }
    }
    private bool? isVisible = null;

    /// <summary>
    /// for xml serialization: sets or gets a Boolean value indicating whether
    /// the  <see cref="Visible"/> property is specified.
    /// </summary>
    /// <seealso cref="Visible"/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool VisibleSpecified
    {
      // This is derived only from whether the value is null. XmlSerializer reads it to leave out
      // the Visible element when there is no value, so a null Visible is never written.
      get
      {
        if ((isVisible == null) || (isVisible == null))
        {
          return false;
        }
        return true;
      }
      set
      {
        isVisibleSpecified = value;
      }
    }
    private bool isVisibleSpecified;

    /// <summary>
    /// Determines if only one expansion has been chosen while installing or if several expansions can be set.
    /// </summary>
    public bool? Shared
    {
      get
      {
        if (isShared!= null)
        {
          if (isShared != null)
          {
            if ((bool)isShared)
            {
              return true;
            }
            return false;
          }
          else
          {
            return null;
          }
        }
        else
        {
          return null;
        }
      }
      set
      {
        isShared = value;
      }
    }
    private bool? isShared = null;

    /// <summary>
    /// for xml serialization: sets or gets a Boolean value indicating whether
    /// the  <see cref="Shared"/> property is specified.
    /// </summary>
    /// <seealso cref="Shared"/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool SharedSpecified
    {
      // Same rule as VisibleSpecified: false exactly when Shared is null, so Shared is written
      // only when it holds true or false.
      get
      {
        if ((isShared == null) || (isShared == null))
        {
          return false;
        }
        return true;
      }
      set
      {
        isSharedSpecified = value;
      }
    }
    private bool isSharedSpecified;

    /// <summary>
    /// Determines if the current setup ends, if only this expansion has been selected in the setupdialog.
    /// </summary>
    public bool? Permanent
    {
      get
      {
        if (isPermanent!= null)
        {
          if (isPermanent != null)
          {
            if ((bool)isPermanent)
            {
              return true;
            }
            return false;
          }
          else
          {
            return null;
          }
        }
        else
        {
          return null;
        }
      }
      set
      {
        isPermanent = value;
      }
    }
    private bool? isPermanent = null;

    /// <summary>
    /// for xml serialization: sets or gets a Boolean value indicating whether
    /// the  <see cref="Permanent"/> property is specified.
    /// </summary>
    /// <seealso cref="Permanent"/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PermanentSpecified
    {
      // Same rule as VisibleSpecified: false exactly when Permanent is null, so Permanent is
      // written only when it holds a value.
      get
      {
        if ((isPermanent == null) || (isPermanent == null))
        {
          return false;
        }
        return true;
      }
      set
      {
        isPermanentSpecified = value;
      }
    }
    private bool isPermanentSpecified;

    /// <summary>
    /// Stores all childs, which are dependent to this expansion.
    /// </summary>
    [System.Xml.Serialization.XmlArrayAttribute("RelatedChildren")]
    [System.Xml.Serialization.XmlArrayItemAttribute("PackageRelation")]
    public virtual List<PackageRelationXml> RelatedChilds
    {
      get
      {
        return relatedChildRelations;
      }
      set
      {
        // The list is cleared before copying, so the same list instance is kept. If value is that
        // same list, it ends up empty. If value is null, the list is left empty when the loop
        // throws.
        relatedChildRelations.Clear();
        foreach (PackageRelationXml relation in value)
        {
          relatedChildRelations.Add(relation);
        }
      }
    }
    private List<PackageRelationXml> relatedChildRelations = new List<PackageRelationXml>();


    /// <summary>
    /// string representation with the name
    /// </summary>
    /// <returns>
    /// Returns a string of the form "PackageXml(" + Name + ")"
    /// </returns>
    public override string ToString()
    {
      // If Name is null, nothing is appended and the result is "PackageXml()".
      StringBuilder sb = new StringBuilder();
      sb.Append("PackageXml(");
      sb.Append(this.Name);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
