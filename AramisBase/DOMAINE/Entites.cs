using System.Collections.Generic;
using System.Configuration;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Etablissement en cours de traitement : paramétrage ARCAnH, période PMSI et choix de l'identifiant séjour.
    /// </summary>
    public class Etablissement
    {
        public Etablissement()
        {
            ListEtabGeo = new List<EtablissementGeo>();
        }

        public string FINESS { get; set; }
        public string RaisonSociale { get; set; }
        public Statut Statut { get; set; }
        /// <summary>Année du paramétrage ARCAnH.</summary>
        public string Annee { get; set; }
        /// <summary>Fichier ARCAnH importé.</summary>
        public string FichierParam { get; set; }
        public TypeIdentSejour IdentSej { get; set; }
        public List<EtablissementGeo> ListEtabGeo { get; set; }

        public string RepImportPMSI { get; set; }
        public string RepSauvegarde { get; set; }
        public int PeriodeMois { get; set; }
        public int PeriodeAnnee { get; set; }
        public bool? PeriodeModeTest { get; set; }
        /// <summary>Signature de l'archive PMSI importée.</summary>
        public string SignaturePmsi { get; set; }

        /// <summary>
        /// Dossier des données de la campagne (les chemins sont joints avec \ comme sous Windows).
        /// </summary>
        public string CheminEtablissement
        {
            get { return ConfigurationManager.AppSettings["APR_DOSSIER_HAD"] + Etat.ANNEE_EN_COURS + "\\"; }
        }

        /// <summary>
        /// Dossier des fichiers d'erreurs et des rapports des fichiers importés.
        /// </summary>
        public string CheminFichiers
        {
            get { return CheminEtablissement + ConfigurationManager.AppSettings["REP_FICHIERS"]; }
        }
    }

    /// <summary>
    /// Etablissement géographique d'ARCAnH, et sa dernière archive PMSI connue de la plateforme.
    /// </summary>
    public class EtablissementGeo
    {
        public string FinessGeo { get; set; }
        public string NomArchivePMSI { get; set; }
        public string SignaturePmsi { get; set; }
    }

    /// <summary>
    /// Section d'analyse ARCAnH.
    /// </summary>
    public class SA
    {
        public string Numero { get; set; }
        public string Nom { get; set; }
        public TypeSA Type { get; set; }
        /// <summary>Suivi des séjours : "SUIVI_MINUTES" (fichier 5) ou "SUIVI_MONTANTS" (fichier 6).</summary>
        public string SuiviSejourHad { get; set; }
    }

    /// <summary>
    /// Période d'import PMSI ; le libellé est affiché dans la liste des périodes.
    /// </summary>
    public class Periode
    {
        public Periode(string libelle, int mois, int annee, bool modeTest)
        {
            Libelle = libelle;
            Mois = mois;
            Annee = annee;
            ModeTest = modeTest;
        }

        public string Libelle { get; set; }
        public int Mois { get; set; }
        public int Annee { get; set; }
        public bool ModeTest { get; set; }

        public override string ToString()
        {
            return Libelle;
        }
    }

    /// <summary>
    /// Etat d'une étape du traitement.
    /// </summary>
    public class Etape
    {
        public Etape(EnumEtape etape, bool valide) : this(etape, true, valide)
        {
        }

        public Etape(EnumEtape etape, bool visitee, bool valide)
        {
            NumEtape = etape;
            Visitee = visitee;
            Valide = valide;
        }

        public EnumEtape NumEtape { get; set; }
        public bool Visitee { get; set; }
        public bool Valide { get; set; }
    }

    /// <summary>
    /// Fichier d'entrée et résultat de son dernier contrôle.
    /// </summary>
    public class FichierImport
    {
        public FichierImport(int id, string cheminFichier)
        {
            Id = id;
            CheminFichier = cheminFichier;
        }

        public int Id { get; set; }
        public string TitreFichier { get; set; }
        public string CheminFichier { get; set; }
        public bool ImportOK { get; set; }
        public int NbLignes { get; set; }
        public int NbErreurB { get; set; }
        public int NbErreurNB { get; set; }
    }
}
