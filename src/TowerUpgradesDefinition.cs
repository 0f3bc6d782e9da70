/// <summary>
/// The level tables of every tower, one definition per tower. GameUpgradesManager keeps a single
/// shared instance, which the purchases, the towers and the merge of two saves all read.
/// </summary>
public class TowerUpgradesDefinition
{
	public BasicTowerUpgradesDefinition BasicTower;
	public SlowTowerUpgradesDefinition SlowTower;
	public MissileTowerUpgradesDefinition MissileTower;
	public SniperTowerUpgradesDefinition SniperTower;
	public LaserTowerUpgradesDefinition LaserTower;

	public TowerUpgradesDefinition()
	{
		BasicTower = new BasicTowerUpgradesDefinition();
		SlowTower = new SlowTowerUpgradesDefinition();
		MissileTower = new MissileTowerUpgradesDefinition();
		SniperTower = new SniperTowerUpgradesDefinition();
		LaserTower = new LaserTowerUpgradesDefinition();
	}
}
