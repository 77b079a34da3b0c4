/*
 * Holds assemblies and skin creators for user skins, and hands them to the default skin manager.
 * UserSkinsStorage keeps both collections and clears them together. SkinHelper reads the instance
 * reached through SplashScreenManager and registers every stored assembly, then the one skin whose
 * name matches.
 */
using System;
using System.Reflection;
using System.Collections.ObjectModel;
using DevExpress.Skins;
using DevExpress.Skins.Info;

namespace DevExpress.XtraSplashScreen.Utils {
    class UserSkinsStorage {
        AssemblyStorage asmsCore;
        SkinCreatorStorage skinsCore;
        public UserSkinsStorage() {
            asmsCore = new AssemblyStorage();
            skinsCore = new SkinCreatorStorage();
        }
        public AssemblyStorage Asms { get { return asmsCore; } }
        public SkinCreatorStorage Skins { get { return skinsCore; } }
        public void Clear()
        {
            asmsCore.Clear();
            skinsCore.Clear();
        }
    }
    class SkinCreatorStorage : Collection<SkinBlobXmlCreator> {
        /// <summary>
        /// Linear search that returns the first creator whose SkinName equals the name exactly and
        /// case-sensitively, or null; later duplicates are never returned.
        /// </summary>
        public SkinBlobXmlCreator this[string skinName] {
            get {
                foreach(SkinBlobXmlCreator skin in this) {
                    if(string.Equals(skin.SkinName, skinName, StringComparison.Ordinal)) return skin;
                }
                return null;
            }
        }
    }
    class AssemblyStorage : Collection<Assembly>{ }
}


namespace DevExpress.XtraSplashScreen.Utils {
    class SkinHelper {
        public static void RegisterUserSkins(string skinName) {
            RegisterAssemliesCore();
            RegisterSkinCore(skinName);
        }
        protected static void RegisterAssemliesCore() {
            // Only skips the loop, since an empty collection would iterate zero times anyway.
            if(SplashScreenManager.UserSkinsStorage.Asms.Count == 0) return;
            foreach(Assembly asm in SplashScreenManager.UserSkinsStorage.Asms) {
                SkinManager.Default.RegisterAssembly(asm);
            }
        }
        protected static void RegisterSkinCore(string skinName) {
            SkinBlobXmlCreator skin = SplashScreenManager.UserSkinsStorage.Skins[skinName];
            // An unknown name finds no creator, so nothing is registered and no error is raised.
            if(skin != null) SkinManager.Default.RegisterSkin(skin);
        }
    }
}
