// Stand-in for namespaces of outside packages that the scripts import but take nothing from:
// the HighlightingSystem asset and the maker's SDK parts dorteria.utils, .Marketing and .AdNetwork.
namespace HighlightingSystem { }
namespace dorteria.utils { }
namespace dorteria.Marketing { }
namespace dorteria.AdNetwork { }
