public class ArrowTowerTower : Tower
{
}
