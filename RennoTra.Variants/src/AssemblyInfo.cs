// The host finds the addin class of this assembly through this attribute.
[assembly: RennoTra.AddinInterface.RennoTraAddin(typeof(RennoTra.Variants.Connect))]
