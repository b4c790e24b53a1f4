/// <summary>
/// Inputs, states and per-state steps for a unit state machine. FSM_INPUT and FSM_STATE name the
/// same thirteen actions in a different order, so their numbers match only from DEFENSE (8) to FLY
/// (12). Idle, for example, is input 0 but state 3, so convert between them by name and not by
/// casting.
/// </summary>
public enum FSM_INPUT
{
    FSM_INPUT_ID_IDLE = 0,
    FSM_INPUT_ID_ATTACK = 1,
    FSM_INPUT_ID_CLIMB_TOWER = 2,
    FSM_INPUT_ID_HIT = 3,
    FSM_INPUT_ID_DIE = 4,
    FSM_INPUT_ID_MOVE = 5,
    FSM_INPUT_ID_HIDE = 6,
    FSM_INPUT_ID_CHANGE_TEAM = 7,
    FSM_INPUT_ID_DEFENSE = 8,
    FSM_INPUT_ID_SPECIAL_ATTACK = 9,
    FSM_INPUT_ID_BACK_MOVE = 10,
    FSM_INPUT_ID_APPEAR = 11,
    FSM_INPUT_ID_FLY = 12,
}

public enum FSM_STATE
{
    FSM_STATE_ID_ATTACK = 0,
    FSM_STATE_ID_HIT = 1,
    FSM_STATE_ID_DIE = 2,
    FSM_STATE_ID_IDLE = 3,
    FSM_STATE_ID_MOVE = 4,
    FSM_STATE_ID_CLIMB = 5,
    FSM_STATE_ID_HIDE = 6,
    FSM_STATE_ID_CHANGE = 7,
    FSM_STATE_ID_DEFENSE = 8,
    FSM_STATE_ID_SPECIAL_ATTACK = 9,
    FSM_STATE_ID_BACK_MOVE = 10,
    FSM_STATE_ID_APPEAR = 11,
    FSM_STATE_ID_FLY = 12,
}

public enum STATE_STEP
{
    /// <summary>
    /// The steps are declared out of numeric order: ENTER is 1, UPDATE 2 and END 3, and the second
    /// ENTER and UPDATE steps follow at 4 and 5.
    /// </summary>
    STATE_STEP_END = 3,
    STATE_STEP_ENTER = 1,
    STATE_STEP_ENTER2 = 4,
    STATE_STEP_UPDATE = 2,
    STATE_STEP_UPDATE2 = 5,
}
