/*
 * Holds the process-wide default and extended type factories, either of which can be replaced by a
 * type named in the assembly's config file. Field initializers run before the static constructor,
 * so both factories start as one RuntimeTypeFactory instance, and the constructor may then swap
 * each one from app settings. Any failure is swallowed and leaves the defaults. The public getters
 * go through replaceable delegates that read the fields at call time.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System;
    using System.Configuration;
    using System.Reflection;

    public static class TypeFactories
    {
        static ITypeFactory defTypeFac = new RuntimeTypeFactory();

        /// <summary>
        /// The same instance is cast, so RuntimeTypeFactory must also implement
        /// IExtendedTypeFactory or type initialization fails, and replacing only one factory from
        /// config leaves the other on this shared instance.
        /// </summary>
        static IExtendedTypeFactory extTypeFac =
            (IExtendedTypeFactory)(object)defTypeFac;

        static Functor<ITypeFactory> defFacGetter =
            delegate { return defTypeFac; };

        static Functor<IExtendedTypeFactory> extFacGetter =
            delegate { return extTypeFac; };

        static TypeFactories()
        {
            InitFactoriesFromConfigFile();
        }

        public static ITypeFactory Factory
        {
            get
            {
                // SetFactory(null) makes this return null rather than restoring the default.
                return (defFacGetter != null) ? (defFacGetter()) : null;
            }
        }

        public static IExtendedTypeFactory ExtendedFactory
        {
            get
            {
                return (extFacGetter != null) ? (extFacGetter()) : null;
            }
        }

        public static void SetFactory(Functor<ITypeFactory> factory)
        {
            defFacGetter = factory;
        }

        public static void SetExtendedFactory(Functor<IExtendedTypeFactory> factory)
        {
            extFacGetter = factory;
        }

        private static void InitFactoriesFromConfigFile()
        {

            try {
                ExeConfigurationFileMap f = new ExeConfigurationFileMap();
                // The config file sits beside the assembly, e.g. Foo.dll reads Foo.dll.config, and
                // its app settings keys DefaultFactory and ExtendedFactory each name a factory
                // type.
                f.ExeConfigFilename = Assembly.GetExecutingAssembly().Location + ".config";
                Configuration e = ConfigurationManager.OpenMappedExeConfiguration(
                    f, ConfigurationUserLevel.None);
                if (e == null)
                    return;
                AppSettingsSection appSettings = e.AppSettings;
                CreateTypeFactory<ITypeFactory>(
                    ref defTypeFac, appSettings, "DefaultFactory");
                CreateTypeFactory<IExtendedTypeFactory>(
                    ref extTypeFac, appSettings, "ExtendedFactory");
            }
            catch (Exception) { }
        }

        private static void CreateTypeFactory<T>(
            ref T fac, AppSettingsSection facConfig, string name)
        {
            ITypeFactory dFac = new RuntimeTypeFactory();
            try {
                KeyValueConfigurationElement e =
                    facConfig.Settings[name];
                if (e == null)
                    return;
                string tfn = e.Value;
                if (String.IsNullOrEmpty(tfn))
                    return;
                // A fresh RuntimeTypeFactory creates the configured type by its qualified name,
                // and a null result keeps the current factory.
                T nFac = dFac.CreateObjectQualified<T>(tfn, false);
                if (nFac != null)
                    fac = nFac;
            }
            catch (Exception) { }
        }
    }
}
