using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Contrôle des fichiers d'entrée : contrôles des champs, relevé des erreurs et des rapports,
    /// enregistrement du résultat.
    /// Les contrôles de format acceptent une valeur vide : sa présence est contrôlée par controlChampNonNull.
    /// Le code SA fait exception : obligatoire, il n'est contrôlé que par controlFormatSa, qui le refuse vide.
    /// </summary>
    public class ControlerSrv
    {
        /// <summary>Séparateur des champs d'une ligne.</summary>
        protected const char P_SEP = ';';
        protected const char TOKEN_SEPARATEUR = P_SEP;

        /// <summary>
        /// Only ASCII digits 0 to 9, between 1 and 20 of them. An empty code does not match, which
        /// is what makes the SA code mandatory.
        /// </summary>
        private static readonly Regex _formatSa = new Regex("^[0-9]{1,20}$");

        /// <summary>Levée pour arrêter le contrôle d'un fichier : l'import est annulé.</summary>
        public class AnnulationImportException : Exception
        {
        }

        /// <summary>Le séparateur est présent dans la ligne.</summary>
        protected bool controledelimiteur(string ligne)
        {
            // A line that holds a single field has no separator and fails this check.
            return ligne.IndexOf(P_SEP) >= 0;
        }

        protected bool controleNombreChamp(string ligne, int nombre)
        {
            // Empty fields count, trailing ones included. For example, "101;1;05012016;;1;100,00"
            // has 6 fields.
            return ligne.Split(P_SEP).Length == nombre;
        }

        protected bool controlChampNonNull(string champ)
        {
            // A field of blanks counts as empty.
            return !string.IsNullOrWhiteSpace(champ);
        }

        /// <summary>Date au format JJMMAAAA.</summary>
        protected bool controlDate(string champ)
        {
            DateTime date;
            // The field must not be null: champ.Length is read whenever it is not the empty
            // string. A well-formed but impossible date such as "31022016" is refused.
            return champ == string.Empty
                   || (champ.Length == 8 && DateTime.TryParseExact(champ, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date));
        }

        /// <summary>Nombre décimal, au format de la culture en cours (virgule décimale en France).</summary>
        protected bool controlDecimal(string champ)
        {
            decimal valeur;
            // Under a French culture "450,00" passes and "12.5" fails. NumberStyles.Number also
            // admits surrounding blanks, a sign and group separators.
            return champ == string.Empty || decimal.TryParse(champ, NumberStyles.Number, CultureInfo.CurrentCulture, out valeur);
        }

        protected bool controlInteger(string champ)
        {
            int valeur;
            // Group and decimal separators are refused, as is any value outside the Int32 range.
            return champ == string.Empty || int.TryParse(champ, NumberStyles.Integer, CultureInfo.CurrentCulture, out valeur);
        }

        /// <summary>Code SA : des chiffres, au plus 20.</summary>
        protected bool controlFormatSa(string champ)
        {
            return champ != null && _formatSa.IsMatch(champ);
        }

        /// <summary>
        /// Relève une erreur : détail de la ligne, synthèse par code et compteurs du fichier.
        /// Un numéro de ligne négatif désigne une erreur sur l'ensemble du fichier.
        /// </summary>
        protected void AjouterErreurDsControl(ref dsControle ds, string code, string libelle, string ligne, bool bloquant, int numLigne)
        {
            // Values go in the column order of ERREUR_DETAIL: NumLigne, Code, Libelle, Bloquant,
            // Ligne.
            ds.Tables["ERREUR_DETAIL"].Rows.Add(numLigne, code, libelle, bloquant, ligne);

            // Find needs Code to be the primary key of ERREUR_SYNTHESE. The first error with a
            // code fixes its libellé and its blocking flag; later ones only add to Nombre.
            DataRow synthese = ds.ERREUR_SYNTHESE.Rows.Find(code);
            if (synthese == null)
            {
                ds.ERREUR_SYNTHESE.Rows.Add(code, libelle, 1, bloquant);
            }
            else
            {
                synthese["Nombre"] = (int)synthese["Nombre"] + 1;
            }

            if (bloquant)
            {
                ds.FichierEnControl.NbErreurB++;
            }
            else
            {
                ds.FichierEnControl.NbErreurNB++;
            }
        }

        /// <summary>Joint un rapport au résultat du contrôle : une ligne d'en-tête puis les lignes de données.</summary>
        public void AjouterRapportDsControl(ref dsControle ds, Rapport rapport)
        {
            // The first column is left to the table. AjouterLigneRapport reads it back as
            // IdRapport to link the lines to this report.
            DataRow ligneRapport = ds.Tables["RAPPORT"].Rows.Add(null, rapport.NumRapport, rapport.Description);
            object[] entete = new object[rapport.DonneesRapport.Columns.Count];
            for (int i = 0; i < entete.Length; i++)
            {
                entete[i] = rapport.DonneesRapport.Columns[i].ColumnName;
            }
            // The column names become a first line flagged as a header, so the CSV repeats them
            // above the data.
            AjouterLigneRapport(ds, ligneRapport, true, entete);
            foreach (DataRow donnees in rapport.DonneesRapport.Rows)
            {
                AjouterLigneRapport(ds, ligneRapport, false, donnees.ItemArray);
            }
        }

        /// <summary>
        /// Enregistre le résultat du contrôle : compteurs et état du fichier, synthèse des erreurs,
        /// et détail des erreurs dans le fichier CSV du dossier des fichiers.
        /// </summary>
        protected void EnregistrerDsControl(dsControle ds, bool annulation, int nbLignes, string nomFichierErreur)
        {
            FichierImport fichier = ds.FichierEnControl;
            // Set before the save at the end, which stores these counters and this state.
            fichier.NbLignes = nbLignes;
            fichier.ImportOK = !annulation;

            // Plain concatenation: both CheminEtablissement and REP_FICHIERS must end with a path
            // separator.
            string chemin = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_FICHIERS"] + nomFichierErreur;
            // GetFullPath lets a bare file name resolve to the current folder instead of an empty
            // directory name.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(chemin)));
            using (StreamWriter csv = new StreamWriter(chemin, false, Encoding.Default))
            {
                csv.WriteLine("Ligne;Code erreur;Libellé;Bloquant;Contenu de la ligne");
                foreach (DataRow erreur in ds.Tables["ERREUR_DETAIL"].Rows)
                {
                    // Only the libellé is quoted. The line content goes last and unquoted, so its
                    // separators can spread it over extra columns without shifting the earlier
                    // ones.
                    csv.WriteLine(erreur["NumLigne"] + ";" + erreur["Code"] + ";" + ChampCsv(erreur["Libelle"]) + ";" + ((bool)erreur["Bloquant"] ? "Oui" : "Non") + ";" + erreur["Ligne"]);
                }
            }

            // The database is written only after the CSV. If writing the file throws, neither the
            // state nor the synthesis is saved.
            new FichierImportSrv().EnregistrerFichierImporter(fichier.Id, fichier.CheminFichier, fichier.ImportOK, fichier.NbLignes, fichier.NbErreurB, fichier.NbErreurNB);
            new ErreurSrv().EnregistrerErreurSynthese(fichier.Id, ds);
        }

        /// <summary>Synthèse du contrôle en CSV : erreurs par code, puis chaque rapport.</summary>
        public void GenererCSVStandard(dsControle ds, string nomFichierCsv)
        {
            using (StreamWriter csv = new StreamWriter(nomFichierCsv, false, Encoding.Default))
            {
                csv.WriteLine("Fichier;" + ds.FichierEnControl.CheminFichier);
                csv.WriteLine("Nombre de lignes;" + ds.FichierEnControl.NbLignes);
                csv.WriteLine();
                csv.WriteLine("Code erreur;Libellé;Nombre;Bloquant");
                foreach (DataRow erreur in ds.ERREUR_SYNTHESE.Rows)
                {
                    csv.WriteLine(erreur["Code"] + ";" + ChampCsv(erreur["Libelle"]) + ";" + erreur["Nombre"] + ";" + ((bool)erreur["Bloquant"] ? "Oui" : "Non"));
                }
                foreach (DataRow rapport in ds.Tables["RAPPORT"].Rows)
                {
                    csv.WriteLine();
                    csv.WriteLine(rapport["NumRapport"] + ";" + rapport["Description"]);
                    // The relations RAPPORT_LIGNE and LIGNE_CELLULE must exist in dsControle.
                    // Cells are written unquoted.
                    foreach (DataRow ligne in rapport.GetChildRows("RAPPORT_LIGNE"))
                    {
                        StringBuilder valeurs = new StringBuilder();
                        foreach (DataRow cellule in ligne.GetChildRows("LIGNE_CELLULE"))
                        {
                            valeurs.Append(valeurs.Length == 0 ? string.Empty : ";").Append(cellule["Valeur"]);
                        }
                        csv.WriteLine(valeurs.ToString());
                    }
                }
            }
        }

        /// <summary>Champ d'un CSV : entre guillemets s'il contient le séparateur ou un guillemet.</summary>
        private static string ChampCsv(object valeur)
        {
            string texte = Convert.ToString(valeur);
            // For example, a;b gives "a;b", and He said "x" gives "He said ""x""". Line breaks are
            // not quoted.
            return texte.IndexOf(P_SEP) < 0 && texte.IndexOf('"') < 0 ? texte : "\"" + texte.Replace("\"", "\"\"") + "\"";
        }

        private static void AjouterLigneRapport(dsControle ds, DataRow ligneRapport, bool entete, object[] valeurs)
        {
            DataRow ligne = ds.Tables["LIGNE"].Rows.Add(null, ligneRapport["IdRapport"], entete);
            foreach (object valeur in valeurs)
            {
                // DBNull and null both become an empty string.
                ds.Tables["CELLULE"].Rows.Add(ligne["IdLigne"], Convert.ToString(valeur));
            }
        }
    }
}
