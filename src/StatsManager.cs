/// <summary>
/// A serializable set of public kill counters, one total and one per named kind, with no logic.
/// </summary>
[System.Serializable]
public class StatsManager {

	public int Kills;
	public int SwordKills;
	public int SpearKills;
	public int ClaymoreKills;
	public int BombKills;
	public int BoomerangKills;
	public int OmnislashKills;
	public int CaneKills;
	public int HammerKills;
	public int TotemKills;
}
