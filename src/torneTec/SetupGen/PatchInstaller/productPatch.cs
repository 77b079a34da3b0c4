namespace torneTec.SetupGen.PatchInstaller {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.tornetec.de/XML/PatchDescription")]
    public enum LevelAction {
        
        /// <remarks/>
        CompareBuildNo,
        
        /// <remarks/>
        ExactVersion,
        
        /// <remarks/>
        NotExactVersion,

        /// <remarks/>
        LSVersion,
        
        /// <remarks/>
        MSVersion,
        
        /// <remarks/>
        Installed,
        
        /// <remarks/>
        NotInstalled,
        
        /// <remarks/>
        Custom,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.tornetec.de/XML/PatchDescription")]
    public enum LevelLevel {
        
        /// <remarks/>
        Setup,
        
        /// <remarks/>
        Product,
        
        /// <remarks/>
        Patch,

        /// <remarks/>
        All,
    }
}
