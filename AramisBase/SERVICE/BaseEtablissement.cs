/*
 * Opens a fresh SQLite connection for each call to the establishment's database file and runs
 * statements and queries on it. Values reach the SQL only as parameters: LierParametres finds each
 * @name in the command text and binds the Format field with that name. Fixed-width input files are
 * turned into one Format per line, with each zone converted to a date, an integer, text or NULL,
 * and then inserted by Insertion in a single transaction. Failures are not caught here. They
 * propagate, so a method that returns normally always returns true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Accès à la base SQLite de l'établissement (une base par campagne, dans le dossier de l'établissement).
    /// Les paramètres @Nom des requêtes sont liés par nom, sans tenir compte de la casse.
    /// </summary>
    public class BaseEtablissement
    {
        private const string NOM_BASE = "AramisHAD.db";
        private static readonly Regex _parametre = new Regex("@[A-Za-z_][A-Za-z0-9_]*");

        /// <summary>Chemin complet du fichier de la base.</summary>
        public string CheminBase
        {
            // A new Etablissement is used only for its path, which depends on the application
            // settings and Etat.ANNEE_EN_COURS, not on instance data. GetFullPath resolves a
            // relative setting against the current directory.
            get { return Path.GetFullPath(new Etablissement().CheminEtablissement + NOM_BASE); }
        }

        private SqliteConnection Ouvrir()
        {
            string chemin = CheminBase;
            // Creating the folder first lets SQLite create the database file on the first open in
            // a new campaign.
            Directory.CreateDirectory(Path.GetDirectoryName(chemin));
            SqliteConnection connexion = new SqliteConnection("Data Source=" + chemin + ";Version=3");
            connexion.Open();
            return connexion;
        }

        public bool VerificationTableExist(string nomTable)
        {
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Nom", 0, 0, DbType.String, nomTable));
            // Comparing upper(name) makes the check case-insensitive, so a search for "erreur"
            // also finds a table named ERREUR.
            List<List<object>> resultat = Selection("SELECT name FROM sqlite_master WHERE type = 'table' AND upper(name) = upper(@Nom)", format);
            return resultat.Count > 0;
        }

        public bool DropTable(string requeteDrop)
        {
            return ExecuterRequete(requeteDrop, new Format());
        }

        /// <summary>Exécute une ou plusieurs instructions de création (CREATE TABLE ...; CREATE INDEX ...;).</summary>
        public bool CreationNouvelleTable(string requeteCreation)
        {
            return ExecuterRequete(requeteCreation, new Format());
        }

        public bool ExecuterRequete(string requete, Format parametres)
        {
            using (SqliteConnection connexion = Ouvrir())
            using (SqliteCommand commande = new SqliteCommand(requete, connexion))
            {
                LierParametres(commande, parametres);
                commande.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>Exécute la requête pour chaque ligne de paramètres, dans une transaction.</summary>
        public bool Insertion(string requete, List<Format> lignes)
        {
            // All rows share one transaction. An exception before Commit disposes it uncommitted,
            // so none of the rows are kept. An empty list commits nothing and still returns true.
            using (SqliteConnection connexion = Ouvrir())
            using (SqliteTransaction transaction = connexion.BeginTransaction())
            {
                foreach (Format ligne in lignes)
                {
                    using (SqliteCommand commande = new SqliteCommand(requete, connexion, transaction))
                    {
                        LierParametres(commande, ligne);
                        commande.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
            return true;
        }

        /// <summary>
        /// Insère chaque ligne d'un fichier à zones de longueur fixe : chaque champ est lu à sa position (base 0),
        /// les dates au format jjmmaaaa ; une zone vide donne NULL.
        /// </summary>
        public bool InsertionParFichierParFormat(string requete, StreamReader fichier, IFormat format)
        {
            List<Format> lignes = new List<Format>();
            string ligne;
            // The whole file is read into memory before anything is inserted, so a conversion that
            // yields NULL never stops the load, and only a database error rolls it back.
            while ((ligne = fichier.ReadLine()) != null)
            {
                if (ligne.Trim().Length == 0)
                {
                    continue;
                }
                Format valeurs = new Format();
                foreach (ChampFormat champ in format.ChampFormat)
                {
                    // Zones past the end of a short line are cut or left empty. For example, on a
                    // 7-character line, a field at position 5 with length 4 takes Substring(5, 2),
                    // and a field at position 9 gives an empty zone and so NULL.
                    string zone = champ.Position < ligne.Length
                        ? ligne.Substring(champ.Position, Math.Min(champ.Longueur, ligne.Length - champ.Position)).Trim()
                        : string.Empty;
                    valeurs.ChampFormat.Add(new ChampFormat(champ.Nom, champ.Position, champ.Longueur, champ.Type, ConvertirZone(zone, champ.Type)));
                }
                lignes.Add(valeurs);
            }
            return Insertion(requete, lignes);
        }

        public List<List<object>> Selection(string requete)
        {
            return Selection(requete, new Format());
        }

        /// <summary>Lignes du résultat, colonnes dans l'ordre du SELECT ; NULL donne DBNull.Value.</summary>
        public List<List<object>> Selection(string requete, Format parametres)
        {
            List<List<object>> resultat = new List<List<object>>();
            using (SqliteConnection connexion = Ouvrir())
            using (SqliteCommand commande = new SqliteCommand(requete, connexion))
            {
                LierParametres(commande, parametres);
                using (SqliteDataReader lecteur = commande.ExecuteReader())
                {
                    while (lecteur.Read())
                    {
                        List<object> ligne = new List<object>();
                        for (int i = 0; i < lecteur.FieldCount; i++)
                        {
                            // GetValue returns DBNull.Value for NULL, so callers must test for
                            // that and not for null.
                            ligne.Add(lecteur.GetValue(i));
                        }
                        resultat.Add(ligne);
                    }
                }
            }
            return resultat;
        }

        private static object ConvertirZone(string zone, DbType type)
        {
            if (zone.Length == 0)
            {
                return DBNull.Value;
            }
            switch (type)
            {
                case DbType.DateTime:
                    DateTime date;
                    // An unreadable date, such as one of the wrong length, becomes NULL instead of
                    // raising an error.
                    if (DateTime.TryParseExact(zone, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        return date;
                    }
                    return DBNull.Value;
                case DbType.Int32:
                    int entier;
                    // int.TryParse uses the current culture and accepts a sign. A zone like "12A"
                    // gives NULL.
                    if (int.TryParse(zone, out entier))
                    {
                        return entier;
                    }
                    return DBNull.Value;
                default:
                    // Any other DbType, such as Decimal, is stored as the trimmed text.
                    return zone;
            }
        }

        /// <summary>Lie chaque paramètre @Nom de la requête au champ du même nom, sans tenir compte de la casse.</summary>
        private static void LierParametres(SqliteCommand commande, Format parametres)
        {
            if (parametres == null)
            {
                return;
            }
            // The name must start with a letter or an underscore. A name used several times is
            // bound once, thanks to the Contains check.
            foreach (Match nom in _parametre.Matches(commande.CommandText))
            {
                if (commande.Parameters.Contains(nom.Value))
                {
                    continue;
                }
                // The first field whose name matches, ignoring case, is used. A name with no
                // matching field gets no parameter.
                ChampFormat champ = parametres.ChampFormat.Find(c => string.Equals("@" + c.Nom, nom.Value, StringComparison.OrdinalIgnoreCase));
                if (champ != null)
                {
                    SqliteParameter parametre = new SqliteParameter(nom.Value, champ.Type);
                    parametre.Value = champ.Valeur ?? DBNull.Value;
                    commande.Parameters.Add(parametre);
                }
            }
        }
    }
}
