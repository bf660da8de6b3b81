// Keys of the parameters a premium item gives to its dialog (PremiumItem.DialogDisplayParams).
public enum DialogParamType
{
}
