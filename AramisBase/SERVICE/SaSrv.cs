/*
 * Reads and replaces the analysis sections (SA) stored in the SA table of the establishment
 * database. Both reads go through Recuperer, which creates the table if it is missing, so a query
 * on a new database returns an empty list. Recuperer maps each row into an SA by column position.
 * Enregistrer builds all parameter rows first, then deletes every stored row and inserts the new
 * list, so the table ends up holding exactly the given sections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Sections d'analyse du paramétrage ARCAnH.
    /// </summary>
    public class SaSrv
    {
        /// <summary>
        /// Numero is the primary key, so two SA with the same Numero in one list passed to
        /// Enregistrer conflict on insertion.
        /// </summary>
        private const string CREATION_TABLE_SA = "CREATE TABLE IF NOT EXISTS SA (Numero varchar(20) PRIMARY KEY, Nom varchar(255), Type INTEGER, SuiviSejourHad varchar(20));";
        private const string SELECT_SA = "SELECT Numero, Nom, Type, SuiviSejourHad FROM SA";

        /// <summary>Toutes les SA ; une liste vide avant l'import ARCAnH.</summary>
        public List<SA> RecupererTouteSA()
        {
            return Recuperer(SELECT_SA + " ORDER BY Numero", new Format());
        }

        public List<SA> RecupererSAParType(TypeSA type)
        {
            Format format = new Format();
            // The type is compared as its enum integer value, matching how Enregistrer stores it.
            format.ChampFormat.Add(new ChampFormat("Type", 0, 0, DbType.Int32, (int)type));
            return Recuperer(SELECT_SA + " WHERE Type = @Type ORDER BY Numero", format);
        }

        /// <summary>Remplace les SA enregistrées.</summary>
        public void Enregistrer(List<SA> listeSA)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_SA);
            List<Format> lignes = new List<Format>();
            foreach (SA sa in listeSA)
            {
                Format ligne = new Format();
                ligne.ChampFormat.Add(new ChampFormat("Numero", 0, 0, DbType.String, sa.Numero));
                ligne.ChampFormat.Add(new ChampFormat("Nom", 0, 0, DbType.String, sa.Nom));
                ligne.ChampFormat.Add(new ChampFormat("Type", 0, 0, DbType.Int32, (int)sa.Type));
                ligne.ChampFormat.Add(new ChampFormat("SuiviSejourHad", 0, 0, DbType.String, sa.SuiviSejourHad));
                lignes.Add(ligne);
            }
            // The rows are built before this delete, so a null list throws in the foreach and
            // leaves the stored sections intact; an empty list clears the table.
            Etat.BaseEtab.ExecuterRequete("DELETE FROM SA", new Format());
            Etat.BaseEtab.Insertion("INSERT INTO SA (Numero, Nom, Type, SuiviSejourHad) VALUES (@Numero, @Nom, @Type, @SuiviSejourHad)", lignes);
        }

        private List<SA> Recuperer(string requete, Format format)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_SA);
            List<SA> listeSA = new List<SA>();
            // Indices follow the SELECT_SA column order: 0 Numero, 1 Nom, 2 Type, 3
            // SuiviSejourHad. Changing that SELECT list means changing these indices.
            foreach (List<object> ligne in Etat.BaseEtab.Selection(requete, format))
            {
                listeSA.Add(new SA
                {
                    Numero = Convert.ToString(ligne[0]),
                    Nom = Convert.ToString(ligne[1]),
                    Type = (TypeSA)Convert.ToInt32(ligne[2]),
                    SuiviSejourHad = Convert.ToString(ligne[3])
                });
            }
            return listeSA;
        }
    }
}
