/// <summary>
/// Called by Panel_Warp once the mask has grown back after a warp.
/// </summary>
public delegate void WarpDoneDele();
