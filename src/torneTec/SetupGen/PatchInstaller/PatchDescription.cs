#pragma warning disable 1591

namespace torneTec.SetupGen.PatchInstaller {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/XML/PatchDescription")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.vendor.example/XML/PatchDescription", IsNullable=true)]
    public class Level {
        
        private LevelLevel level1Field;
        
        private LevelAction actionField;
        
        private string versionField;
        
        private string setupGuidField;
        
        private string uniqueNameField;
        
        private string binaryField;
        
        private string executeField;
        
        private string messageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Level")]
        public LevelLevel Level1 {
            get {
                return this.level1Field;
            }
            set {
                this.level1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LevelAction Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
        public string SetupGuid {
            get {
                return this.setupGuidField;
            }
            set {
                this.setupGuidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
        public string UniqueName {
            get {
                return this.uniqueNameField;
            }
            set {
                this.uniqueNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
        public string Binary {
            get {
                return this.binaryField;
            }
            set {
                this.binaryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
        public string Execute {
            get {
                return this.executeField;
            }
            set {
                this.executeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.vendor.example/XML/PatchDescription", IsNullable=false)]
    public partial class PatchDescription {
        
        private PatchDescriptionPatchVersion patchVersionField;
        
        private System.Collections.Generic.List<PatchDescriptionHidePatch> hidePatchField;
        
        private PatchDescriptionArp arpField;
        
        private System.Collections.Generic.List<PatchDescriptionInfo> infoField;
        
        private System.Collections.Generic.List<PatchDescriptionPatch> patchField;
        
        private System.Collections.Generic.List<Level> locksField;
        
        private System.Collections.Generic.List<PatchDescriptionPatchCreatorVersion> patchCreatorVersionField;

        /// <summary>
        /// Information about all patch files found on disk.
        /// </summary>
        [XmlIgnore()]
        public PatchInfoMsiPatchFileList MsiPatchFilesOnDisk
        {
            get { return this.m_MsiPatchFilesOnDisk; }
        }

        [XmlIgnore()]
        private PatchInfoMsiPatchFileList m_MsiPatchFilesOnDisk = new PatchInfoMsiPatchFileList();

        /// <summary>
        /// The full qualified path of the directory that contains the extracted files of the patch. All the file names in msi files are relative to this directory.
        /// </summary>
        [XmlIgnore()]
        public System.IO.DirectoryInfo TemporaryDirectory
        {
            get { return this.m_TemporaryDirectory; }
            private set { this.m_TemporaryDirectory = value; }
        }

        [XmlIgnore()]
        private System.IO.DirectoryInfo m_TemporaryDirectory;
       
        public PatchDescription() {
            this.patchCreatorVersionField = new System.Collections.Generic.List<PatchDescriptionPatchCreatorVersion>();
            this.locksField = new System.Collections.Generic.List<Level>();
            this.patchField = new System.Collections.Generic.List<PatchDescriptionPatch>();
            this.infoField = new System.Collections.Generic.List<PatchDescriptionInfo>();
            this.arpField = new PatchDescriptionArp();
            this.hidePatchField = new System.Collections.Generic.List<PatchDescriptionHidePatch>();
            this.patchVersionField = new PatchDescriptionPatchVersion();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public PatchDescriptionPatchVersion PatchVersion {
            get {
                return this.patchVersionField;
            }
            set {
                this.patchVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HidePatch", Order=1)]
        public System.Collections.Generic.List<PatchDescriptionHidePatch> HidePatch
        {
            get 
            { 
                return this.hidePatchField; 
            }
            set 
            { 
                this.hidePatchField = value; 
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PatchDescriptionArp Arp 
        {
            get 
            {
                return this.arpField; 
            }
            set 
            { 
                this.arpField = value; 
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Info", Order=3)]
        public System.Collections.Generic.List<PatchDescriptionInfo> Info 
        {
            get 
            { 
                return this.infoField; 
            }
            set 
            { 
                this.infoField = value; 
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Patch", Order=4)]
        public System.Collections.Generic.List<PatchDescriptionPatch> Patch 
        {
            get 
            { 
                return this.patchField; 
            }
            set 
            { 
                this.patchField = value; 
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Lock", typeof(Level), IsNullable=false)]
        public System.Collections.Generic.List<Level> Locks
        {
            get 
            { 
                return this.locksField; 
            }
            set 
            { 
                this.locksField = value; 
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PatchCreatorVersion", Order=6)]
        public System.Collections.Generic.List<PatchDescriptionPatchCreatorVersion> PatchCreatorVersion 
        {
            get 
            { 
                return this.patchCreatorVersionField; 
            }
            set 
            { 
                this.patchCreatorVersionField = value; 
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchVersion {
        
        private string installationInfoNameField;
        
        private string mainPatchGuidField;
        
        private string mainPatchVersionField;
        
        private string kindField;
        
        private string issueIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InstallationInfoName {
            get {
                return this.installationInfoNameField;
            }
            set {
                this.installationInfoNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MainPatchGuid {
            get {
                return this.mainPatchGuidField;
            }
            set {
                this.mainPatchGuidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MainPatchVersion {
            get {
                return this.mainPatchVersionField;
            }
            set {
                this.mainPatchVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Kind {
            get {
                return this.kindField;
            }
            set {
                this.kindField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IssueId {
            get {
                return this.issueIdField;
            }
            set {
                this.issueIdField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionHidePatch {
        
        private string mainPatchGuidField;
        
        private string mainPatchVersionField;
        
        private string kindField;
        
        private string issueIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MainPatchGuid {
            get {
                return this.mainPatchGuidField;
            }
            set {
                this.mainPatchGuidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MainPatchVersion {
            get {
                return this.mainPatchVersionField;
            }
            set {
                this.mainPatchVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Kind {
            get {
                return this.kindField;
            }
            set {
                this.kindField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IssueId {
            get {
                return this.issueIdField;
            }
            set {
                this.issueIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionArp {
        
        private bool visibleField;
        
        private bool uninstallField;
        
        private string displayNameField;
        
        private string publisherField;
        
        private string uRLInfoAboutField;
        
        private string displayVersionField;
        
        private string contactField;
        
        private string helpLinkField;
        
        private string commentsField;
        
        private string helpTelephoneField;
        
        private string readmeField;
        
        private string uRLUpdateInfoField;

        private string displayPostfixField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Visible {
            get {
                return this.visibleField;
            }
            set {
                this.visibleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Uninstall {
            get {
                return this.uninstallField;
            }
            set {
                this.uninstallField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Publisher {
            get {
                return this.publisherField;
            }
            set {
                this.publisherField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string URLInfoAbout {
            get {
                return this.uRLInfoAboutField;
            }
            set {
                this.uRLInfoAboutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayVersion {
            get {
                return this.displayVersionField;
            }
            set {
                this.displayVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HelpLink {
            get {
                return this.helpLinkField;
            }
            set {
                this.helpLinkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HelpTelephone {
            get {
                return this.helpTelephoneField;
            }
            set {
                this.helpTelephoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Readme {
            get {
                return this.readmeField;
            }
            set {
                this.readmeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string URLUpdateInfo {
            get {
                return this.uRLUpdateInfoField;
            }
            set {
                this.uRLUpdateInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayPostfix
        {
            get
            {
                return this.displayPostfixField;
            }
            set
            {
                this.displayPostfixField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionInfo {
        
        private string langField;
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatch {
        
        private System.Collections.Generic.List<PatchDescriptionPatchMainProductCode> mainProductCodeField;

        private PatchDescriptionPatchMainProductVersion mainProductVersionField;

        private PatchDescriptionPatchFiles filesField;

        public PatchDescriptionPatch() {
            this.filesField = new PatchDescriptionPatchFiles();
            this.mainProductVersionField = new PatchDescriptionPatchMainProductVersion();
            this.mainProductCodeField = new System.Collections.Generic.List<PatchDescriptionPatchMainProductCode>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MainProductCode", Order=0)]
        public System.Collections.Generic.List<PatchDescriptionPatchMainProductCode> MainProductCode {
            get {
                return this.mainProductCodeField;
            }
            set {
                this.mainProductCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PatchDescriptionPatchMainProductVersion MainProductVersion {
            get {
                return this.mainProductVersionField;
            }
            set {
                this.mainProductVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PatchDescriptionPatchFiles Files {
            get {
                return this.filesField;
            }
            set {
                this.filesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchMainProductCode {
        
        private string mainProductCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MainProductCode {
            get {
                return this.mainProductCodeField;
            }
            set {
                this.mainProductCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchMainProductVersion {
        
        private string minVersionField;
        
        private string maxVersionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MinVersion {
            get {
                return this.minVersionField;
            }
            set {
                this.minVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MaxVersion {
            get {
                return this.maxVersionField;
            }
            set {
                this.maxVersionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchFiles {
        
        private System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFile> msiPatchFileField;
        
        private System.Collections.Generic.List<object> otherFileField;

        public PatchDescriptionPatchFiles() {
            this.otherFileField = new System.Collections.Generic.List<object>();
            this.msiPatchFileField = new System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFile>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MsiPatchFile", Order=0)]
        public System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFile> MsiPatchFile {
            get {
                return this.msiPatchFileField;
            }
            set {
                this.msiPatchFileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OtherFile", Order=1)]
        public System.Collections.Generic.List<object> OtherFile {
            get {
                return this.otherFileField;
            }
            set {
                this.otherFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchFilesMsiPatchFile {
        
        private System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFileProductCode> productCodeField;
        
        private string fileNameField;
        
        private string patchGuidField;

        public PatchDescriptionPatchFilesMsiPatchFile() {
            this.productCodeField = new System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFileProductCode>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ProductCode", Order=0)]
        public System.Collections.Generic.List<PatchDescriptionPatchFilesMsiPatchFileProductCode> ProductCode {
            get {
                return this.productCodeField;
            }
            set {
                this.productCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PatchGuid {
            get {
                return this.patchGuidField;
            }
            set {
                this.patchGuidField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchFilesMsiPatchFileProductCode {
        
        private string productCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProductCode {
            get {
                return this.productCodeField;
            }
            set {
                this.productCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.vendor.example/XML/PatchDescription")]
    public class PatchDescriptionPatchCreatorVersion {
        
        private string databaseVersionField;
        
        private string executingVersionField;
        
        private string ispBinaryFileVersionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DatabaseVersion {
            get {
                return this.databaseVersionField;
            }
            set {
                this.databaseVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ExecutingVersion {
            get {
                return this.executingVersionField;
            }
            set {
                this.executingVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IspBinaryFileVersion {
            get {
                return this.ispBinaryFileVersionField;
            }
            set {
                this.ispBinaryFileVersionField = value;
            }
        }
    }
}

#pragma warning restore 1591
