/*
 * Describes one participant of a world. SetProfile copies identity, alliance, perks and faction
 * out of a profile, and the constructor applies an explicit faction after the profile, so that
 * faction wins over the profile's.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class WorldPlayerInfo
{
	public int Index = 0;
    public Color Color;
	public string Name = string.Empty;
	public PlayerProfile Profile = null;
    public string Clide = null;
    public Alliance Alliance;
    public PerksCollection Perks = null;
    public PlayerFaction Faction;

    public WorldPlayerInfo(int index, PlayerProfile profile, PlayerFaction faction = null)
    {
        Index = index;
        if (profile != null)
            SetProfile(profile);
        if (faction != null)
            Faction = faction;
    }

    /// <summary>
    /// Needs a non-null profile. An empty profile name keeps the current Name.
    /// </summary>
    public void SetProfile(PlayerProfile profile)
    {
        Profile = profile;
        if(!string.IsNullOrEmpty(profile.Name))
            Name = profile.Name;
        Clide = profile.Clide;
        Alliance = profile.Alliance;
        Perks = profile.Perks;
        Faction = profile.Faction;
    }

}
