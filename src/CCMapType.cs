/// <summary>
/// Declares two enums: map types story, versus and custom, and action types shoot and switch.
/// </summary>
public enum CCMapType {
    STORY,
    VERSUS,
    CUSTOM
}

public enum ActionType {
    SHOOT,
    SWITCH
}
