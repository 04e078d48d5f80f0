/// <summary>
/// Type ids of the recorded actions. They are stored in replay files (GameSessionData.ReadAction
/// maps each number back to its class), so an existing number must never change.
/// </summary>
public enum GameActionsId : ushort
{
    NOT_IMPLEMENTED = 0,
    SESSION_INITIALIZE = 1,
    SESSION_START = 2,
    sSPAWN_CONE = 3,
    sCAR_STATE = 4,
    sBALL_STATE = 5,
    CAR_CREATE = 6,
    sCOLLECT_CONE = 7,
    SHOW_GAME_OVER = 8,
    SMOKE = 9,
    NOS = 10,
    SLOW = 11,
    SET_TIME = 12,
    EFFECT = 13,
    sDESTROY_CAR = 14,
    VANISH = 15,
    SIREN = 16,
    AXLE = 17,
    LAUNCH = 18,
    PORTAL = 19,
    SUPPLY = 20,
    ADD_PLAYERS = 21,
    FREEWILLY = 25,
    TIGGER_CAR = 26,
    TYRE_HEALTH = 27,
}
