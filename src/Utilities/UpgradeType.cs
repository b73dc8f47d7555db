namespace Utilities
{
    public enum UpgradeType
    {
        FuelTank,
        FuelLoss,
        BonusScore,
        OfflineBonus
    }
}
