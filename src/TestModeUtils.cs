/// <summary>
/// Builds a battle TileWorld from the layout of the campaign level whose id is "blank".
/// </summary>
public static class TestModeUtils
{
    public static TileWorld CreateTestBattleWorld()
    {
        var layout = Config.Shared.GetCampaignLevelById("blank").layout;

        var setup = new BattleWorldSetup(layout, null);

        return new TileWorld(setup);
    }
}
