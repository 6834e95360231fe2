// Marks this assembly as an addin: the host creates Connect through this attribute.
[assembly: RennoTra.AddinInterface.RennoTraAddin(typeof(RennoTra.QuickTranslate.Connect))]
