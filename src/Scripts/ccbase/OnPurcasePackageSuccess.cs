/// <summary>
/// Called by Platform when a billing purchase of the given SKU succeeded.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);
