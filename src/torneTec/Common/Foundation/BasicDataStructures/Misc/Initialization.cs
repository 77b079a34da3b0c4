/*
 * Sets up process-wide static services in a fixed order: assertions, arithmetic for five numeric
 * types, the type registry, casting, localization, tasks and the steerer service point, then the
 * subdirectory functor and product directory. TestInitialization runs the same sequence and then
 * overrides three directories from steerer values or TEST_ environment variables. Arithmetic<T> is
 * filled only through static setters, so each InitializeArithmetic method configures state shared
 * by the whole process.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using torneTec.Common.Foundation.BasicDataStructures.Task;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;

using static torneTec.Common.Foundation.BasicDataStructureInterfaces.ProductEnvironment;

using System;
using System.IO;
using System.Reflection.Emit;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    public static class Initialization
    {
        public static void BasicInitialization()
        {
            AssertionImpl.Initialize1();
            InitializeBasicArithmetic();
            SimpleType.RegisterStandardTypes();
            CastHelper.Initialize();
            LocalizationImpl.Initialize();
            // this must be done AFTER the call of LocalizationImpl.Initialize()
            LocalizationImpl.InterpretDefaultLocalization();
            FunctorBasedTask.Initialize();

                SimpleSteerer.FillISteererServicePoint();

            // Captured by the lambda below, so every subdirectory later created through Setter's
            // functor goes through this one steerer.
            ISteerer steerer=new SimpleSteerer();
            Setter.SetSubDirectoryFunctor(
                ((direc,subDirs)=>FileHelper.CreateDirectoryInfo(steerer,false,direc,subDirs))
                                         );
            // The product directory is the folder containing the executable, taken from the path
            // Application.ExecutablePath returns.
            Setter.SetProductDirectory(new DirectoryInfo(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)));
        }

        public static void TestInitialization()
        {
            // A separate steerer from the one BasicInitialization creates for the subdirectory
            // functor.
            ISteerer steerer=new SimpleSteerer();
            TestInitialization( steerer);
        }

        /// <param name="steerer"></param>
        public static void TestInitialization( ISteerer steerer)
        {
            // Runs first, so a PRODUCT_DIR value found below replaces the executable folder set
            // there.
            BasicInitialization();
            // Used only for environment-variable text; steerer values are cast directly instead.
            Functor<string,DirectoryInfo> converter=s=>new DirectoryInfo(s);
            SetInitValue(steerer,"INSTALLATIONSET_DIR",converter,Setter.SetInstallationSetDirectory);
            SetInitValue(steerer,"PRODUCTROOT_DIR",converter,Setter.SetProductRootDirectory);
            SetInitValue(steerer,"PRODUCT_DIR",converter,Setter.SetProductDirectory);
        }
        /// <summary>
        /// The steerer's value wins and is cast straight to T, so it must already be a
        /// DirectoryInfo for the directory setters, or InvalidCastException is thrown. Otherwise
        /// the environment variable named TEST_ plus name is read, for example TEST_PRODUCT_DIR for
        /// PRODUCT_DIR.
        /// </summary>
        static void SetInitValue<T>(ISteerer steerer,string name,Functor<string,T> converter,VoidFunctor<T> setter)
        {
            T defaultValue=default(T);
            object val=steerer.Query(name);
            if(null!=val)
            {
                defaultValue=((T) val);
            }
            else
            {
                string txt=Environment.GetEnvironmentVariable("TEST_"+name);
                if(null==txt)
                {
                    // Neither source has a value: the steerer is told and the setter is not
                    // called, leaving whatever value was set before.
                    steerer.Info("Initial value not set",name,converter,setter);
                    return;
                }
                defaultValue=converter(txt);
            }
            setter(defaultValue);
        }

        /// <summary>
        /// IsCompleteOrder ends up false for double, float and decimal and true for long and int.
        /// </summary>
        public static void InitializeBasicArithmetic()
        {
            InitializeArithmeticDouble();
            InitializeArithmeticFloat();
            InitializeArithmeticLong();
            InitializeArithmeticInt();
            InitializeArithmeticDecimal();
        }

        public static void InitializeArithmeticDouble()
        {
            Arithmetic<double>.SetAddFunctor((v1,v2)=>v1+v2);
            Arithmetic<double>.SetSubtractFunctor((v1,v2)=>v1-v2);
            Arithmetic<double>.SetMinusFunctor((v)=>-v);
            Arithmetic<double>.Zero=0;
            Arithmetic<double>.SetMultFunctor((v1,v2)=>v1*v2);
            Arithmetic<double>.SetDivideFunctor((v1,v2)=>v1/v2);
            // For floating point, 1/0 yields positive infinity rather than throwing.
            Arithmetic<double>.SetInverseFunctor((v)=>1/v);
            Arithmetic<double>.One=1;
            Arithmetic<double>.SetIsSmallerFunctor((v1,v2)=>v1<v2);
            Arithmetic<double>.IsCompleteOrder=false;
            // The method group is the two-argument overload, which parses with the current
            // culture, so the accepted decimal separator depends on the machine's locale.
            Arithmetic<double>.SetTryParseFunctor(double.TryParse);
        }

        public static void InitializeArithmeticFloat()
        {
            Arithmetic<float>.SetAddFunctor((v1,v2)=>v1+v2);
            Arithmetic<float>.SetSubtractFunctor((v1,v2)=>v1-v2);
            Arithmetic<float>.SetMinusFunctor((v)=>-v);
            Arithmetic<float>.Zero=0;
            Arithmetic<float>.SetMultFunctor((v1,v2)=>v1*v2);
            Arithmetic<float>.SetDivideFunctor((v1,v2)=>v1/v2);
            Arithmetic<float>.SetInverseFunctor((v)=>1/v);
            Arithmetic<float>.One=1;
            Arithmetic<float>.SetIsSmallerFunctor((v1,v2)=>v1<v2);
            Arithmetic<float>.IsCompleteOrder=false;
            Arithmetic<float>.SetTryParseFunctor(float.TryParse);
        }

        public static void InitializeArithmeticLong()
        {
            Arithmetic<long>.SetAddFunctor((v1,v2)=>v1+v2);
            Arithmetic<long>.SetSubtractFunctor((v1,v2)=>v1-v2);
            Arithmetic<long>.SetMinusFunctor((v)=>-v);
            Arithmetic<long>.Zero=0;
            Arithmetic<long>.SetMultFunctor((v1,v2)=>v1*v2);
            Arithmetic<long>.SetDivideFunctor((v1,v2)=>v1/v2);
            // Integer division: the inverse of 2 is 0, of 1 is 1, of -1 is -1, and of 0 throws
            // DivideByZeroException.
            Arithmetic<long>.SetInverseFunctor((v)=>1/v);
            Arithmetic<long>.One=1;
            Arithmetic<long>.SetIsSmallerFunctor((v1,v2)=>v1<v2);
            Arithmetic<long>.IsCompleteOrder=true;
            Arithmetic<long>.SetTryParseFunctor(long.TryParse);
        }

        public static void InitializeArithmeticInt()
        {
            Arithmetic<int>.SetAddFunctor((v1,v2)=>v1+v2);
            Arithmetic<int>.SetSubtractFunctor((v1,v2)=>v1-v2);
            Arithmetic<int>.SetMinusFunctor((v)=>-v);
            Arithmetic<int>.Zero=0;
            Arithmetic<int>.SetMultFunctor((v1,v2)=>v1*v2);
            Arithmetic<int>.SetDivideFunctor((v1,v2)=>v1/v2);
            // As for long, 1/v truncates: only 1 and -1 have a nonzero inverse.
            Arithmetic<int>.SetInverseFunctor((v)=>1/v);
            Arithmetic<int>.One=1;
            Arithmetic<int>.SetIsSmallerFunctor((v1,v2)=>v1<v2);
            Arithmetic<int>.IsCompleteOrder=true;
            Arithmetic<int>.SetTryParseFunctor(int.TryParse);
        }

        public static void InitializeArithmeticDecimal()
        {
            Arithmetic<decimal>.SetAddFunctor((v1,v2)=>v1+v2);
            Arithmetic<decimal>.SetSubtractFunctor((v1,v2)=>v1-v2);
            Arithmetic<decimal>.SetMinusFunctor((v)=>-v);
            // new decimal(0) is 0m.
            Arithmetic<decimal>.Zero=new decimal(0);
            Arithmetic<decimal>.SetMultFunctor((v1,v2)=>v1*v2);
            Arithmetic<decimal>.SetDivideFunctor((v1,v2)=>v1/v2);
            // Unlike double and float, decimal division by zero throws DivideByZeroException.
            Arithmetic<decimal>.SetInverseFunctor((v)=>new decimal(1)/v);
            Arithmetic<decimal>.One=new decimal(1);
            Arithmetic<decimal>.SetIsSmallerFunctor((v1,v2)=>(v1<v2));
            Arithmetic<decimal>.IsCompleteOrder=false;
            Arithmetic<decimal>.SetTryParseFunctor(decimal.TryParse);
        }

    }
}
