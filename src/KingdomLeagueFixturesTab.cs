/*
 * League fixtures tab. Each fixture list of the league becomes one section of a pooled table, with
 * a day header for the section and one cell per fixture. Populate does nothing while the league
 * has no fixtures.
 */
using UnityEngine;

#pragma warning disable 0169

public class KingdomLeagueFixturesTab : KingdomLeagueBaseTab
{
    [SerializeField]
    private SAPooledUITable table;

    [SerializeField]
    private KingdomLeagueFixtureHeader sectionCell;

    [SerializeField]
    private KingdomLeagueCell rowCell;

    protected override void Populate()
    {
        com.torvinex.wolf.model.FixtureListTO[] fixtures = kingdomLeague.Fixtures;
        if (fixtures == null) {
            return;
        }

        // Each FixtureListTO becomes a section in array order, so section 0 holds day 1.
        var sections = new System.Collections.Generic.List<System.Collections.Generic.List<com.torvinex.wolf.model.FixtureTO>>();
        foreach (var fixture in fixtures) {
            var section = new System.Collections.Generic.List<com.torvinex.wolf.model.FixtureTO>(fixture.fixtures);
            sections.Add(section);
        }

        table.PopulateSections(sections, PopulateSectionHandle, PopulateSectionRowHandle);
    }

    private GameObject PopulateSectionHandle(SAPooledUITable table, int sectionIndex)
    {
        var header = table.GetPooledInstance<KingdomLeagueFixtureHeader>(sectionCell);
        // The header takes a 1-based day, so section 0 becomes day 1, which matches DayIndex 0.
        header.PopulateFixtureDay(kingdomLeague, sectionIndex + 1);
        return header.gameObject;
    }

    private GameObject PopulateSectionRowHandle(SAPooledUITable table, com.torvinex.wolf.model.FixtureTO item, int sectionIndex, int rowIndex)
    {
        var cell = table.GetPooledInstance<KingdomLeagueCell>(rowCell);
        // Rows come from the table's pool and are repopulated from the fixture each time.
        cell.PopulateFixture(kingdomLeague, item);
        return cell.gameObject;
    }
}
