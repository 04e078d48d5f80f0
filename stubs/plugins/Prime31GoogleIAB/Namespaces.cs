// Stands in for the namespaces of Prime31's plugin support code (P31RestKit, Rest) that some files import
// with `using` without calling anything from them.
namespace P31RestKit { }
namespace Rest { }
