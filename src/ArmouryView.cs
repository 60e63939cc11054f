/// <summary>
/// Adds nothing to TroopLeftAndCentralBackgroundView; all behaviour is inherited.
/// </summary>
public class ArmouryView : TroopLeftAndCentralBackgroundView
{
}
