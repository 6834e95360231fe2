[assembly: RennoTra.AddinInterface.RennoTraAddin(typeof(RennoTra.Puzzle.Connect))]
