/*
 * Tells whether a type is SplashScreen or derives from it; null gives false.
 */
using System;

namespace DevExpress.XtraSplashScreen {
    class SplashScreenManagerHelper {
        public static bool IsSplashScreen(Type type) {
            if(type == null) return false;
            return typeof(SplashScreen).IsAssignableFrom(type);
        }
    }
}
