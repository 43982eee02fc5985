using System.Data;
using System.IO;
using System.Xml.Xsl;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Anomalies non bloquantes relevées par PAPRICA dans le fichier .leg d'une archive PMSI :
    /// une anomalie par ligne, "séjour;code;libellé".
    /// </summary>
    public class LEGSrv
    {
        private readonly Periode _periode;
        /// <summary>
        /// Kept for the life of the instance: each .leg read adds its rows to those already read,
        /// and a new instance starts empty.
        /// </summary>
        private readonly dsLEG _anomalies = new dsLEG();

        public LEGSrv(Periode periode)
        {
            _periode = periode;
        }

        /// <summary>Les fichiers lus contiennent des anomalies.</summary>
        public bool ErreurExiste { get; private set; }

        /// <summary>Rapport HTML des anomalies de la période.</summary>
        public FileInfo NomFichierRapport
        {
            get
            {
                // CheminFichiers must end with a separator. Test mode adds "_test", so test and
                // real reports never share a file.
                return new FileInfo(Etat.EtabEnCours.CheminFichiers + "AnomaliesLEG_" + _periode.Annee + "_M" + _periode.Mois
                                    + (_periode.ModeTest ? "_test" : string.Empty) + ".html");
            }
        }

        /// <summary>
        /// Lit les anomalies du fichier .leg et fait le rapport de la période avec celles des fichiers déjà lus
        /// (un fichier par établissement géographique).
        /// </summary>
        public dsLEG GenererRapportErreurLEG(string fichierLeg)
        {
            DataTable erreurs = _anomalies.Tables["ERREUR_LEG"];
            // A missing file adds nothing, but the report is still built from rows read earlier.
            if (File.Exists(fichierLeg))
            {
                foreach (string ligne in File.ReadAllLines(fichierLeg, System.Text.Encoding.Default))
                {
                    if (ligne.Trim().Length == 0)
                    {
                        continue;
                    }
                    // At most 3 parts, so the libellé may itself contain ';': "123;E01;a;b" gives
                    // the libellé "a;b".
                    string[] champs = ligne.Split(new[] { ';' }, 3);
                    if (champs.Length == 3)
                    {
                        erreurs.Rows.Add(champs[0], champs[1], champs[2]);
                    }
                    else
                    {
                        // A line with fewer than three fields is kept whole as the libellé.
                        erreurs.Rows.Add(string.Empty, string.Empty, ligne);
                    }
                }
            }

            ErreurExiste = erreurs.Rows.Count > 0;
            FileInfo rapport = NomFichierRapport;
            if (ErreurExiste)
            {
                XsltArgumentList parametres = new XsltArgumentList();
                parametres.AddParam("titre", string.Empty, "Anomalies de l'archive PMSI - " + _periode);
                parametres.AddParam("fichier", string.Empty, fichierLeg);
                parametres.AddParam("nbLignes", string.Empty, erreurs.Rows.Count.ToString());
                // All these anomalies are non-blocking. nbLignes here is the number of anomalies,
                // not the number of lines in the file.
                parametres.AddParam("nbErreurB", string.Empty, "0");
                parametres.AddParam("nbErreurNB", string.Empty, erreurs.Rows.Count.ToString());
                RapportHtml.Generer(_anomalies, rapport.FullName, parametres);
            }
            else if (rapport.Exists)
            {
                // With no anomaly, a report left from an earlier run is removed.
                rapport.Delete();
            }
            return _anomalies;
        }
    }
}
