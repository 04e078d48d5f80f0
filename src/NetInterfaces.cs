/*
 * Declares shared enums, interfaces, a struct and constant tables, none with logic of their own.
 * Several enums use byte as their underlying type or give members explicit numbers, which fixes
 * each member's value however the members are ordered. The interfaces describe members that other
 * classes implement: a blend lookup, serialization through a stream, a prefab pool, and targets
 * that receive current, previous and difference values.
 */
using System;
using UnityEngine;

public interface AnimationInfo
{
    BlendInfo GetBlendInfo(string control_param);
}
public enum AnimationStateProperty
{
    Speed,
    NormalizedTime,
    Weight
}
public enum AuthModeOption { Auth, AuthOnce, AuthOnceWss }
public enum BanType
{
    /// <summary>
    /// Numbering starts at 1, so BAN_DEVICE is 2 and no member has the value 0.
    /// </summary>
    BAN_USERID = 1,
    BAN_DEVICE,
}
/// <summary>
/// Value type, so assigning it copies all three fields.
/// </summary>
public struct BlendInfo
{
    public int weight;
    public float time;
    public int index;
}
public enum ChatMessageType
{
    Chat,
    Invite,
    AddFriend,
    Challenge
}
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,

}
public enum ControllerSourceValue
{
    Current,
    Previous,
    Difference
}
/// <summary>
/// None is byte.MaxValue, 255, well apart from the other values 0 to 2.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = byte.MaxValue,
}
public enum DownloadTaskState
{
    None,
    Downloading,
    Done
}
public enum DriftClubEventType
{
    /// <summary>
    /// Starting at -1 makes Free 0, Premium 1, Gold 2 and Platinum 3.
    /// </summary>
    None = -1,
    Free,
    Premium,
    Gold,
    Platinum
}
public enum EmitterProperty
{
    AngularVelocity,
    RandomAngularVelocity,
    EmitterVelocityScale,
    MinSize,
    MaxSize,
    MinEnergy,
    MaxEnergy,
    MinEmission,
    MaxEmission
}
public static class EncryptionDataParameters
{
    /// <summary>
    /// Three byte constants numbered 0 to 2.
    /// </summary>
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}
public enum EncryptionMode
{
    PayloadEncryption,
    /// <summary>
    /// The explicit 10 leaves a gap after PayloadEncryption, which is 0.
    /// </summary>
    DatagramEncryption = 10,
}
public enum FootballTeam
{
    None,
    Red,
    Blue,
}
/// <summary>
/// Uses the same ten member names as GPGSIds, and only the string prefixes differ.
/// </summary>
public static class GPGIds
{
    public const string achievement_bulb_burst = "GPG_ACHIEVEMENT_ID_BULB_BURST";
    public const string achievement_snow_man = "GPG_ACHIEVEMENT_ID_SNOW_MAN";
    public const string achievement_blown_tire = "GPG_ACHIEVEMENT_ID_BLOWN_TIRE";
    public const string achievement_falcon = "GPG_ACHIEVEMENT_ID_FALCON";
    public const string achievement_wheelie = "GPG_ACHIEVEMENT_ID_WHEELIE";
    public const string achievement_side_wheel = "GPG_ACHIEVEMENT_ID_SIDE_WHEEL";
    public const string achievement_hats_off = "GPG_ACHIEVEMENT_ID_HATS_OFF";
    public const string achievement_record_video = "GPG_ACHIEVEMENT_ID_RECORD_VIDEO";
    public const string achievement_dough_nut = "GPG_ACHIEVEMENT_ID_DOUGH_NUT";
    public const string achievement_tiger = "GPG_ACHIEVEMENT_ID_TIGER";
}
public static class GPGSIds
{
    public const string achievement_bulb_burst = "GPGS_ACHIEVEMENT_ID_BULB_BURST";
    public const string achievement_snow_man = "GPGS_ACHIEVEMENT_ID_SNOW_MAN";
    public const string achievement_blown_tire = "GPGS_ACHIEVEMENT_ID_BLOWN_TIRE";
    public const string achievement_falcon = "GPGS_ACHIEVEMENT_ID_FALCON";
    public const string achievement_wheelie = "GPGS_ACHIEVEMENT_ID_WHEELIE";
    public const string achievement_side_wheel = "GPGS_ACHIEVEMENT_ID_SIDE_WHEEL";
    public const string achievement_hats_off = "GPGS_ACHIEVEMENT_ID_HATS_OFF";
    public const string achievement_record_video = "GPGS_ACHIEVEMENT_ID_RECORD_VIDEO";
    public const string achievement_dough_nut = "GPGS_ACHIEVEMENT_ID_DOUGH_NUT";
    public const string achievement_tiger = "GPGS_ACHIEVEMENT_ID_TIGER";
}
public enum GameObjectProperty
{
    XPosition,
    YPosition,
    ZPosition,
    XRotation,
    YRotation,
    ZRotation,
    XVelocity,
    YVelocity,
    ZVelocity,
    XAngularVelocity,
    YAngularVelocity,
    ZAngularVelocity,
    UniformScale,
    XScale,
    YScale,
    ZScale
}
public enum GiftStatus
{
    /// <summary>
    /// Values 0 to 4 are written out, so they hold even if members are reordered.
    /// </summary>
    STATUS_PENDING = 0,
    STATUS_ACCEPTED = 1,
    STATUS_REFUSED = 2,
    STATUS_EXPIRED = 3,
    STATUS_OWNED = 4,
}
public enum IMFriendStates
{
    /// <summary>
    /// Values 0 to 8 are fixed explicitly in the same way.
    /// </summary>
    STATUS_STRANGER = 0,
    STATUS_SEND_REQUEST = 1,
    STATUS_SEND_ACCEPTED = 2,
    STATUS_SEND_DENIED = 3,
    STATUS_RECEIVE_REQUEST = 4,
    STATUS_RECEIVE_ACCEPTED = 5,
    STATUS_RECEIVE_DENIED = 6,
    STATUS_IGNORED = 7,
    STATUS_BANNED = 8
}
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
/// <summary>
/// A pool hands out objects by prefab id, position and rotation, and takes them back through
/// Destroy.
/// </summary>
public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

/// <summary>
/// Each of the three target interfaces below pairs a settable reference with a read-only name
/// string.
/// </summary>
public interface IVisBaseControllerTarget
{
    VisBaseController Controller { get; set; }
    string LastControllerName { get; }
}
public interface IVisDataGroupTarget
{
    VisDataGroup DataGroup { get; set; }
    string LastDataGroupName { get; }
}
public interface IVisManagerTarget
{
    VisManager Manager { get; set; }
    string LastManagerName { get; }
}
public interface IVisModifierTarget
{
    /// <summary>
    /// The spawned and trigger callbacks below take the same four float parameters.
    /// </summary>
    void OnValueUpdated(float current, float previous, float difference, float adjustedDifference);
}
public interface IVisPrefabSpawnedTarget
{
    void OnSpawned(float current, float previous, float difference, float adjustedDifference);
}
public interface IVisTriggerTarget
{
    void OnTriggered(float current, float previous, float difference, float adjustedDifference);
}
public enum JoinMode : byte
{
    Default,
    CreateIfNotExists,
    JoinOrRejoin,
    RejoinOnly
}
/// <summary>
/// Declared without public, so it is internal to its assembly.
/// </summary>
enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
}
public enum LightProperty
{
    ColorRed,
    ColorGreen,
    ColorBlue,
    ColorRGB,
    ColorAlpha,
    Intensity,
    Range,
    SpotAngle,
    ShadowBias,
    ShadowSoftness,
    ShadowSoftnessFade,
    ShadowStrength
}
public enum LobbyType : byte
{
    /// <summary>
    /// Values are explicit and skip 1.
    /// </summary>
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}
public enum MatchmakingMode : byte
{
    FillRoom,
    SerialMatching,
    RandomMatching
}
public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}
public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}
public enum OnlineState
{
    ONLINE_VISIBLE,
    ONLINE_INVISIBLE
}
public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}
