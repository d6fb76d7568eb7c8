/*
 * Holds an Elo rank list as rows of Steam player id, points and rank, starting empty.
 */
using Steamworks;
using UnityEngine;

public class EloranklistData
{
    public EloranklistDataRow[] list = new EloranklistDataRow[0];
}

public class EloranklistDataRow
{
    public CSteamID player;
    public int eloPoints;
    public int rank;
}
