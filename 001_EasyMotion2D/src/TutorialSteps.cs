/// <summary>
/// Empty type; TutorialHandler creates one in Awake but uses none of its members.
/// </summary>
public class TutorialSteps
{
}
