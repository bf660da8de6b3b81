public static class SpectralReelState
{
    // Stored as int in SavedDataManager.playerSave.pendingCommands: keep the order.
    public enum SpecialMode
    {
        Jackpot,
        MegaPusher,
        GiantCoinShower,
        CoinTower,
    }
}
