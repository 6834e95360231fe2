[assembly: RennoTra.AddinInterface.RennoTraAddin(typeof(RennoTra.Mosaic.Connect))]
