/*
 * Saves and reads back, per imported file, the error summary of its last check in the
 * ERREUR_SYNTHESE table of the establishment database. Both methods first create the table if it
 * is absent, so either can run first on a new database. Saving deletes the file's rows and then
 * inserts one row per row of the dataset's ERREUR_SYNTHESE table. Reading returns those rows
 * ordered by code.
 */
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Synthèse des erreurs du dernier contrôle de chaque fichier.
    /// </summary>
    public class ErreurSrv
    {
        /// <summary>
        /// The table has no primary key, so it does not stop duplicate codes for a file; one
        /// summary per file holds only because saving deletes before it inserts.
        /// </summary>
        private const string CREATION_TABLE = "CREATE TABLE IF NOT EXISTS ERREUR_SYNTHESE (IdFichier INTEGER, Code varchar(20), Libelle varchar(500), Nombre INTEGER, Bloquant INTEGER);";

        /// <summary>Erreurs du fichier : code, libellé, nombre, bloquant.</summary>
        public List<List<object>> RecupererListeErreurSynthese(int idFichier)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE);
            // Each inner list is one row in the order Code, Libelle, Nombre, Bloquant, and
            // Bloquant comes back as the stored 1 or 0, not as a bool.
            return Etat.BaseEtab.Selection("SELECT Code, Libelle, Nombre, Bloquant FROM ERREUR_SYNTHESE WHERE IdFichier = @IdFichier ORDER BY Code", Parametre(idFichier));
        }

        /// <summary>Remplace la synthèse des erreurs du fichier.</summary>
        public void EnregistrerErreurSynthese(int idFichier, dsControle ds)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE);
            // The delete runs first so that saving again replaces the previous summary; an empty
            // dataset leaves the file with no rows.
            Etat.BaseEtab.ExecuterRequete("DELETE FROM ERREUR_SYNTHESE WHERE IdFichier = @IdFichier", Parametre(idFichier));
            List<Format> lignes = new List<Format>();
            foreach (DataRow erreur in ds.ERREUR_SYNTHESE.Rows)
            {
                Format ligne = Parametre(idFichier);
                ligne.ChampFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, erreur["Code"]));
                ligne.ChampFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, erreur["Libelle"]));
                ligne.ChampFormat.Add(new ChampFormat("Nombre", 0, 0, DbType.Int32, erreur["Nombre"]));
                // The column must hold a bool, because a DBNull value would make the cast throw;
                // true is stored as 1 and false as 0.
                ligne.ChampFormat.Add(new ChampFormat("Bloquant", 0, 0, DbType.Int32, (bool)erreur["Bloquant"] ? 1 : 0));
                lignes.Add(ligne);
            }
            Etat.BaseEtab.Insertion("INSERT INTO ERREUR_SYNTHESE (IdFichier, Code, Libelle, Nombre, Bloquant) VALUES (@IdFichier, @Code, @Libelle, @Nombre, @Bloquant)", lignes);
        }

        private static Format Parametre(int idFichier)
        {
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("IdFichier", 0, 0, DbType.Int32, idFichier));
            return format;
        }
    }
}
