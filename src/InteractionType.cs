/// <summary>
/// What wakes a sleeping Interactible: a grab, or a tap handled by its room interaction.
/// </summary>
public enum InteractionType
{
    ON_GRAB,
    ON_TAP
}
