// Namespaces that using directives of the library name but that hold no types.

namespace torneTec.LogManager { }
namespace torneTec.Common.Foundation.AbstractGeneration { }
namespace torneTec.Common.Foundation.Base { }
namespace torneTec.Common.Foundation.IterationUtilities { }
namespace torneTec.Common.Foundation.FundamentalTypes.LinqUtilities { }
namespace torneTec.Common.Foundation.FundamentalTypes.WeakReferenceWrapper { }
namespace torneTec.Common.Foundation.BasicDataStructures.SingleLinkedCollections { }
namespace torneTec.Common.Foundation.BasicDataStructures.Root { }
namespace torneTec.Common.Foundation.BasicDataStructures.Components { }
namespace torneTec.Common.Foundation.BasicDataStructures.Collections.Creation { }
namespace torneTec.Common.Foundation.BasicDataStructures.UnboundExtendedDictionary { }
namespace torneTec.Common.Foundation.BasicDataStructures.Tree { }
namespace torneTec.Common.Foundation.BasicDataStructures.Exposed { }
namespace torneTec.Common.Foundation.BasicDataStructures.BackTrack { }
namespace SystemInterfaces { }
