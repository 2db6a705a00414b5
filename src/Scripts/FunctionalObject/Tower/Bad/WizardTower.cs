/// <summary>
/// Tower subclass that adds nothing of its own to Tower.
/// </summary>
public class WizardTower : Tower
{
}
