namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// The IAdditionalInformation interface defines the means to specify and access additional information about an object which can be exploited by
    /// other components to cope with this information.
    ///
    /// The idea is that untyped additional information can be associated with a object.
    /// </summary>
    public interface IAdditionalInformation
    {

        /// <summary>
        /// Looks up the untyped value stored under the given name; the value comes back as object
        /// and needs a cast.
        /// </summary>
        object AdditionalInformation(string name);
    
        /// <summary>
        /// Stores a value under the name and returns a bool result.
        /// </summary>
        bool SetAdditionalInformation(string name, object v);
    }

}
