using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ePMSI;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Import du paramétrage ARCAnH et des archives PMSI, et informations de la plateforme e-PMSI.
    /// </summary>
    /// <remarks>
    /// L'export ARCAnH est un zip qui contient le fichier arcanh_had.txt, une donnée par ligne, champs séparés par ; :
    /// ETAB;FINESS;raison sociale;statut (EX_DG ou EX_OQN);année
    /// GEO;FINESS géographique                                (une ligne par établissement géographique)
    /// SA;code;libellé;type (SALARIE, EXTERIEUR_HORS_INTERIM, INTERIMAIRE, LIBERALE, SA_COMPTAGE_MT);suivi (SUIVI_MINUTES, SUIVI_MONTANTS ou vide)
    /// </remarks>
    public class ImporterSrv
    {
        private const string FICHIER_ARCANH = "arcanh_had.txt";
        private const string AUCUNE_ARCHIVE = "KO";

        public ImporterSrv()
        {
            NomArchivePMSI = AUCUNE_ARCHIVE;
            SignatureArchivePMSI = AUCUNE_ARCHIVE;
        }

        /// <summary>Nom de la dernière archive PMSI transmise sur la plateforme ("KO" s'il n'y en a pas).</summary>
        public string NomArchivePMSI { get; private set; }

        /// <summary>Signature de la dernière archive PMSI transmise sur la plateforme ("KO" s'il n'y en a pas).</summary>
        public string SignatureArchivePMSI { get; private set; }

        /// <summary>
        /// Lit l'export ARCAnH : l'établissement en cours prend son FINESS, sa raison sociale, son statut, son année
        /// et ses établissements géographiques, et les SA sont enregistrées. Un fichier qui n'est pas un export ARCAnH HAD est refusé.
        /// </summary>
        /// <param name="arcanhParam">Reçoit les données de l'établissement lues dans le fichier.</param>
        protected bool ImportArcanH(string fichier, ref Dictionary<string, string> arcanhParam)
        {
            string[] etab = null;
            List<EtablissementGeo> geos = new List<EtablissementGeo>();
            List<SA> listeSA = new List<SA>();

            using (ZipArchive archive = ZipFile.OpenRead(fichier))
            {
                ZipArchiveEntry entree = archive.GetEntry(FICHIER_ARCANH);
                if (entree == null)
                {
                    throw new AramisException("Le fichier " + Path.GetFileName(fichier) + " n'est pas un export ARCAnH HAD : il ne contient pas " + FICHIER_ARCANH + ".", "ImportArcanH");
                }
                using (StreamReader lecteur = new StreamReader(entree.Open()))
                {
                    string ligne;
                    int numLigne = 0;
                    while ((ligne = lecteur.ReadLine()) != null)
                    {
                        numLigne++;
                        if (ligne.Trim().Length == 0)
                        {
                            continue;
                        }
                        string[] champs = ligne.Split(';');
                        if (champs[0] == "ETAB" && champs.Length == 5 && etab == null)
                        {
                            etab = champs;
                        }
                        else if (champs[0] == "GEO" && champs.Length == 2)
                        {
                            geos.Add(new EtablissementGeo { FinessGeo = champs[1].Trim() });
                        }
                        else if (champs[0] == "SA" && champs.Length == 5 && Enum.IsDefined(typeof(TypeSA), champs[3]))
                        {
                            listeSA.Add(new SA { Numero = champs[1].Trim(), Nom = champs[2].Trim(), Type = (TypeSA)Enum.Parse(typeof(TypeSA), champs[3]), SuiviSejourHad = champs[4].Trim() });
                        }
                        else
                        {
                            throw new AramisException("Export ARCAnH HAD : la ligne " + numLigne + " n'est pas reconnue (" + ligne + ").", "ImportArcanH");
                        }
                    }
                }
            }

            int annee;
            if (etab == null || (etab[3] != "EX_DG" && etab[3] != "EX_OQN") || !int.TryParse(etab[4], out annee) || geos.Count == 0)
            {
                throw new AramisException("Export ARCAnH HAD : l'établissement (ligne ETAB), son statut, son année ou ses établissements géographiques (lignes GEO) manquent.", "ImportArcanH");
            }

            arcanhParam["FINESS"] = etab[1].Trim();
            arcanhParam["RAISON_SOCIALE"] = etab[2].Trim();
            arcanhParam["STATUT"] = etab[3];
            arcanhParam["ANNEE"] = etab[4];

            if (Etat.EtabEnCours == null)
            {
                Etat.EtabEnCours = new Etablissement();
            }
            Etablissement etablissement = Etat.EtabEnCours;
            etablissement.FINESS = arcanhParam["FINESS"];
            etablissement.RaisonSociale = arcanhParam["RAISON_SOCIALE"];
            etablissement.Statut = (Statut)Enum.Parse(typeof(Statut), etab[3]);
            etablissement.Annee = annee.ToString();
            etablissement.ListEtabGeo = geos;
            etablissement.FichierParam = fichier;

            new SaSrv().Enregistrer(listeSA);
            return true;
        }

        /// <summary>
        /// Demande à la plateforme e-PMSI la dernière archive PMSI transmise pour la période, pour chaque établissement géographique.
        /// </summary>
        /// <returns>Faux si la plateforme ne répond pas.</returns>
        public bool ChargerInfoPMSI(Periode periode)
        {
            PlateformeEPmsi plateforme = new PlateformeEPmsi(new ParamSrv().ObtenirDossierPlateforme());
            if (!plateforme.Accessible)
            {
                return false;
            }
            NomArchivePMSI = AUCUNE_ARCHIVE;
            SignatureArchivePMSI = AUCUNE_ARCHIVE;
            List<EtablissementGeo> geos = Etat.EtabEnCours.ListEtabGeo;
            for (int i = geos.Count - 1; i >= 0; i--)
            {
                string[] archive = plateforme.DerniereArchive(geos[i].FinessGeo, periode.Annee, periode.Mois);
                geos[i].NomArchivePMSI = archive == null ? AUCUNE_ARCHIVE : archive[0];
                geos[i].SignaturePmsi = archive == null ? AUCUNE_ARCHIVE : archive[1];
                NomArchivePMSI = geos[i].NomArchivePMSI;
                SignatureArchivePMSI = geos[i].SignaturePmsi;
            }
            return true;
        }

        /// <summary>
        /// Trouve dans le dossier de sauvegarde PAPRICA la paire d'archives &lt;préfixe&gt;in.zip / &lt;préfixe&gt;out.zip :
        /// celle que la plateforme désigne, ou pour une période de test la seule paire de l'établissement présente dans le dossier.
        /// </summary>
        /// <param name="repSauvegardeLamda">Dossier des archives LAMDA, sans objet en HAD.</param>
        /// <returns>Le chemin de l'archive jusqu'au préfixe, terminé par un point.</returns>
        public string RecupereFichierValiderEPmsi(string finessGeo, ref Periode periode, string signaturePmsi, string nomArchivePMSI, string repSauvegarde, string repSauvegardeLamda)
        {
            string prefixe;
            if (periode.ModeTest)
            {
                string[] archives = Directory.Exists(repSauvegarde) ? Directory.GetFiles(repSauvegarde, finessGeo + ".*in.zip") : new string[0];
                if (archives.Length != 1)
                {
                    throw new AramisInfoException("Le dossier " + repSauvegarde + " doit contenir une seule archive PMSI (in.zip et out.zip) de l'établissement " + finessGeo
                                                  + " ; il en contient " + archives.Length + ".", "Archive PMSI");
                }
                prefixe = archives[0].Substring(0, archives[0].Length - "in.zip".Length);
            }
            else
            {
                if (string.IsNullOrEmpty(nomArchivePMSI) || nomArchivePMSI == AUCUNE_ARCHIVE)
                {
                    throw new AramisInfoException("Aucune archive PMSI de l'établissement " + finessGeo + " n'a été transmise sur la plateforme pour la période " + periode + ".", "Archive PMSI");
                }
                prefixe = Path.Combine(repSauvegarde, nomArchivePMSI) + ".";
            }
            if (!File.Exists(prefixe + "in.zip") || !File.Exists(prefixe + "out.zip"))
            {
                throw new AramisInfoException("L'archive PMSI " + Path.GetFileName(prefixe) + "in.zip / out.zip est introuvable dans le dossier " + repSauvegarde + ".", "Archive PMSI");
            }
            return prefixe;
        }
    }
}
