/*
 * Tests the start-up wiring and the host hooks. BasicInitialization sets up arithmetic, type
 * conversion, localization and the product folders. TestInitialization takes the product root from
 * a steerer query, with the installation set variable pointing at the same root, and folder
 * lookups below it only name folders. The second test shows that the logger and assertion hooks
 * call only the functors that are set, and that the licence manager grants nothing. The
 * Localization collection keeps these tests from running in parallel with other tests in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // initialization and host hooks
    [Collection("Localization")]
    public class InitializationTests
    {
        [Fact]
        public void BasicInitializationWiresTypesArithmeticAndProductFolders()
        {
            Initialization.BasicInitialization();
            Assert.Equal(7, Arithmetic<int>.Add(3, 4));
            Assert.Equal(5, ITypeServicePoint.intType.StringToValue("5"));
            // Localize with no further information returns the key text unchanged.
            Assert.Equal("x", Localization.Localize("x", null, null, Localization.TextProperty));
            Assert.True(Directory.Exists(ProductEnvironment.GetProductDirectory1(new string[0]).FullName));   // the executable's folder

            // A temp folder name that the test never creates, so the lookups can be shown not to
            // create folders.
            string root = Path.Combine(Path.GetTempPath(), "product-" + Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("TEST_INSTALLATIONSET_DIR", root);
            try
            {
                var steerer = new SimpleSteerer();
                // The steerer answers only PRODUCTROOT_DIR, with the temp root, and gives null for
                // any other name.
                steerer.AddQueryFunctor((string name) => name == "PRODUCTROOT_DIR" ? new DirectoryInfo(root) : null);
                Initialization.TestInitialization(steerer);
                DirectoryInfo sub = ProductEnvironment.GetInstallationSetDirectory("sub");
                Assert.True(sub.FullName.StartsWith(root) && sub.FullName.EndsWith("sub"));
                Assert.False(sub.Exists);   // named, not created
                Assert.False(ProductEnvironment.GetInstallationSetDirectory("sub", "deeper").Exists);
                Assert.Equal(root, ProductEnvironment.GetProductRootDirectory1(new string[0]).FullName);
            }
            finally { Environment.SetEnvironmentVariable("TEST_INSTALLATIONSET_DIR", null); }
        }

        [Fact]
        public void HostHooksCallWhatIsSetAndLicencesStayRefused()
        {
            var log = new List<string>();
            // The warning functor is set and the error functor is cleared, so the error is dropped
            // and only the warning reaches the log.
            LoggerServicePoint.LogWarningFunctor = s => log.Add("warn " + s);
            LoggerServicePoint.LogWarning("low disk");
            LoggerServicePoint.LogErrorFunctor = null;
            LoggerServicePoint.LogError("dropped");
            var asserted = new List<string>();
            // The static assertion functor runs only for the failing Verify and gets the module,
            // the description and the number of detail pairs, giving M:broken:1. It is reset in
            // finally so other tests do not see it.
            Assertion.AssertFunctor = (module, desc, args) => asserted.Add(module + ":" + desc + ":" + args.Count);
            try
            {
                Assertion.Verify("M", true, "fine");
                Assertion.Verify("M", false, "broken", new Pair<string, object>("x", 1));
            }
            finally { Assertion.AssertFunctor = null; }
            Assert.Equal(new[] { "warn low disk" }, log);
            Assert.Equal(new[] { "M:broken:1" }, asserted);

            // The feature is reported unavailable, the manager stays uninitialized, Pull returns
            // null, and nothing is listed as pulled.
            Assert.False(LManager.CheckAvailable("Feature"));
            Assert.False(LManager.IsInitialized);
            Assert.Null(LManager.Pull(lost => { }, "Feature"));
            Assert.Empty(LManager.Pulled());
        }
    }
}
