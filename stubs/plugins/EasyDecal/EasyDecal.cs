// Stands in for Easy Decal (namespace ch.sycoforge.Decal). CompetitionManager.cs imports the namespace but
// calls nothing from it, so only the namespace is declared.
namespace ch.sycoforge.Decal { }
