using UnityEngine;

/// <summary>
/// Minimal class whose only method writes one log line.
/// </summary>
class TestClass
{
    public void TestFunc()
    {
        Debug.Log("TestFunc");
    }
}
