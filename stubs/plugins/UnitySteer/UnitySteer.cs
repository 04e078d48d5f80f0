// Stands in for the UnitySteer steering-behaviours library. Horn.cs and Lights.cs import its namespace with
// `using UnitySteer;` but call nothing from it, so only the namespace is declared.
namespace UnitySteer { }
