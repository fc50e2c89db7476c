/// <summary>
/// One gun of the table: its price in coins, the reward videos that unlock it instead, its weight
/// and fire pips (1-3) and its ammo.
/// </summary>
public class GunCfg
{
    public int coin;
    public int ads;
    public int weight;
    public int fire;
    public int ammo;
}
