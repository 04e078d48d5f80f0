/// <summary>
/// Serializable group of three camera shakes and one random shaker.
/// </summary>
[System.Serializable]
public class ObjShake
{
    public WHCameraShake shakeYellow;
    public WHCameraShake shakeGreen;
    public WHCameraShake shakeRed;

    public WHCameraRandomShaker shakeRand;
}
