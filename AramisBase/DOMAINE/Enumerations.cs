namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Statut de l'établissement HAD tel qu'ARCAnH le donne : ex-DG ou ex-OQN.
    /// Les autres noms sont ceux que les écrans et services emploient pour l'un ou l'autre statut.
    /// </summary>
    public enum Statut
    {
        /// <summary>Etablissement ex-DG (séjours PMSI identifiés sur 9 caractères).</summary>
        EX_DG = 1,
        MCO = EX_DG,
        Mco = EX_DG,
        Prise_En_Charge = EX_DG,
        EXTERNE = EX_DG,
        PSPH = EX_DG,
        HAD = EX_DG,
        Hospitalisation_a_domicile = EX_DG,
        PSY = EX_DG,

        /// <summary>Etablissement ex-OQN (séjours PMSI identifiés sur 20 caractères).</summary>
        EX_OQN = 2,
        PRIVE = EX_OQN,
        COLLECTIF = EX_OQN,
        SSR = EX_OQN
    }

    /// <summary>
    /// Identifiant du séjour employé dans les fichiers complémentaires.
    /// </summary>
    public enum TypeIdentSejour
    {
        /// <summary>Numéro de séjour PMSI HAD.</summary>
        Sejour = 1,
        IDENT_SEJ_PMSI = Sejour,
        ARCHIVE = Sejour,
        LOCAL = Sejour,

        /// <summary>Numéro administratif, relié au numéro PMSI par le fichier 0 (CORRESP_SEJOUR).</summary>
        NumAdmin = 2
    }

    /// <summary>
    /// Type des sections d'analyse (SA) d'ARCAnH.
    /// </summary>
    public enum TypeSA
    {
        SALARIE = 1,
        EXTERIEUR_HORS_INTERIM = 2,
        INTERIMAIRE = 3,
        LIBERALE = 4,
        /// <summary>SA médico-technique dont les UO sont comptées (fichier 8).</summary>
        SA_COMPTAGE_MT = 5,
        SP2 = 6,
        SP3 = 7,
        Soins = 8
    }

    /// <summary>
    /// Etapes du traitement, dans l'ordre du menu.
    /// </summary>
    public enum EnumEtape
    {
        ARCANH = 1,
        TransmissionPMSI = ARCANH,
        ImportPMSI = 2,
        ImportsPMSI = ImportPMSI,
        IdentificationSejour = 3,
        _4HAD_UO = 4,
        SuiviIntervenant = 5,
        FIC_LOGIST7 = 6,
        IMPORT_FICHIERS_ENTREES = 7,
        ETAPE_IMPORT_NONVALIDE = IMPORT_FICHIERS_ENTREES,
        TransmissionBase = 8,
        ParametrageEtablissement = 9,
        RapportSurvenueEvenement = 10,
        ValidationEtBatch = 11
    }

    /// <summary>
    /// Champ PMSI du logiciel.
    /// </summary>
    public enum champPMSI
    {
        HAD = 1
    }

    /// <summary>
    /// Fichiers d'entrée, par identifiant de fichier (0 à 9, 9 étant le fichier 4 bis).
    /// </summary>
    public enum EnumEntree
    {
        ENT7_Logist7 = 7
    }
}
