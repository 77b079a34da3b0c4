/*
 * Holds an attribute type together with the constructor arguments to build it with; both are
 * stored exactly as passed, a null array included, and are exposed through getters only.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
    public sealed class AttributeInfo
    {
        public AttributeInfo(System.Type attrType, params object[] ctorArgs)
        {
            this.attrType = attrType;
            this.ctorArgs = ctorArgs;
        }

        public System.Type AttributeType
        {
            get { return attrType; }
        }

        public object[] CtorArgs
        {
            get { return ctorArgs; }
        }

        private System.Type attrType;

        private object[] ctorArgs;
    }
}
