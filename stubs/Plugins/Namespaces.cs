// Stand-in for the backend SDK (Parse) and the publisher's library (HG) that DownloadController
// imports: their namespaces exist so the imports compile; no type of theirs is called.
namespace Parse { }
namespace HG { }
