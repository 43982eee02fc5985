namespace Quatevia.ENCC.Aramis.Service {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Controle : Quatevia.ENCC.AramisBase.SERVICE.Controle {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Controle() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Service.Controle", typeof(Controle).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        

        internal static string AU_MOINS_UNE_DATE_MANQ {
            get {
                return ResourceManager.GetString("AU_MOINS_UNE_DATE_MANQ", resourceCulture);
            }
        }
        
        internal static string AU_MOINS_UNE_DATE_MANQ2 {
            get {
                return ResourceManager.GetString("AU_MOINS_UNE_DATE_MANQ2", resourceCulture);
            }
        }

        internal static string DATE_ADM_INF_ENTREE_SEJ {
            get {
                return ResourceManager.GetString("DATE_ADM_INF_ENTREE_SEJ", resourceCulture);
            }
        }

        internal static string DATE_ADM_PAS_DANS_SEJ {
            get {
                return ResourceManager.GetString("DATE_ADM_PAS_DANS_SEJ", resourceCulture);
            }
        }
        
        internal static string DATE_ANT30 {
            get {
                return ResourceManager.GetString("DATE_ANT30", resourceCulture);
            }
        }
        
        internal static string DATE_DEB_INF_ENTREE {
            get {
                return ResourceManager.GetString("DATE_DEB_INF_ENTREE", resourceCulture);
            }
        }


        internal static string DATE_DEB_SUP_SORTIE {
            get {
                return ResourceManager.GetString("DATE_DEB_SUP_SORTIE", resourceCulture);
            }
        }
        
        internal static string DATE_FIN_ABSENTE {
            get {
                return ResourceManager.GetString("DATE_FIN_ABSENTE", resourceCulture);
            }
        }
        
        internal static string DATE_FIN_ABSENTE2 {
            get {
                return ResourceManager.GetString("DATE_FIN_ABSENTE2", resourceCulture);
            }
        }
        
        internal static string DATE_FIN_INF_DEBUT {
            get {
                return ResourceManager.GetString("DATE_FIN_INF_DEBUT", resourceCulture);
            }
        }

        internal static string DATE_FIN_INF_ENTREE {
            get {
                return ResourceManager.GetString("DATE_FIN_INF_ENTREE", resourceCulture);
            }
        }

        internal static string DATE_FIN_SUP_SORTIE {
            get {
                return ResourceManager.GetString("DATE_FIN_SUP_SORTIE", resourceCulture);
            }
        }
        
        internal static string DATE_INF_ENTREE {
            get {
                return ResourceManager.GetString("DATE_INF_ENTREE", resourceCulture);
            }
        }
        
        internal static string DATE_INF_MINI {
            get {
                return ResourceManager.GetString("DATE_INF_MINI", resourceCulture);
            }
        }
        
        internal static string DATE_MANQ {
            get {
                return ResourceManager.GetString("DATE_MANQ", resourceCulture);
            }
        }
        
        internal static string DATE_MANQ_TYPE_DEP {
            get {
                return ResourceManager.GetString("DATE_MANQ_TYPE_DEP", resourceCulture);
            }
        }
        
        internal static string DATE_MANQ_TYPES_DEP {
            get {
                return ResourceManager.GetString("DATE_MANQ_TYPES_DEP", resourceCulture);
            }
        }

        internal static string DATE_PAS_DANS_SEJ {
            get {
                return ResourceManager.GetString("DATE_PAS_DANS_SEJ", resourceCulture);
            }
        }
        
        internal static string DATE_SUP_SORTIE {
            get {
                return ResourceManager.GetString("DATE_SUP_SORTIE", resourceCulture);
            }
        }
        
        internal static string DATE_SUP60 {
            get {
                return ResourceManager.GetString("DATE_SUP60", resourceCulture);
            }
        }
        
        internal static string DATEDEB_SUPERIEURE_ANNEE {
            get {
                return ResourceManager.GetString("DATEDEB_SUPERIEURE_ANNEE", resourceCulture);
            }
        }

        internal static string DATEFIN_SUPERIEURE_ANNEE {
            get {
                return ResourceManager.GetString("DATEFIN_SUPERIEURE_ANNEE", resourceCulture);
            }
        }
        
        internal static string DATEFIN_SUPERIEURE_ANNEE_SEJ_TERMINE {
            get {
                return ResourceManager.GetString("DATEFIN_SUPERIEURE_ANNEE_SEJ_TERMINE", resourceCulture);
            }
        }

        internal static string DATES_ANTERIEURES_ANNEE {
            get {
                return ResourceManager.GetString("DATES_ANTERIEURES_ANNEE", resourceCulture);
            }
        }
        
        internal static string DOUBLONS_SEJOUR_NATURE_LDP {
            get {
                return ResourceManager.GetString("DOUBLONS_SEJOUR_NATURE_LDP", resourceCulture);
            }
        }
        
        internal static string MNT_0 {
            get {
                return ResourceManager.GetString("MNT_0", resourceCulture);
            }
        }
        
        internal static string MNT_ENTIER_NEGATIF {
            get {
                return ResourceManager.GetString("MNT_ENTIER_NEGATIF", resourceCulture);
            }
        }
        
        internal static string MNT_INDEM_0 {
            get {
                return ResourceManager.GetString("MNT_INDEM_0", resourceCulture);
            }
        }
        
        internal static string MNT_INDEM_MANQ {
            get {
                return ResourceManager.GetString("MNT_INDEM_MANQ", resourceCulture);
            }
        }
        
        internal static string MNT_INDEM_NEG {
            get {
                return ResourceManager.GetString("MNT_INDEM_NEG", resourceCulture);
            }
        }
        
        internal static string MNT_MANQ {
            get {
                return ResourceManager.GetString("MNT_MANQ", resourceCulture);
            }
        }

        internal static string MNT_MANQ_ZERO {
            get {
                return ResourceManager.GetString("MNT_MANQ_ZERO", resourceCulture);
            }
        }
        
        internal static string MNT_NEG {
            get {
                return ResourceManager.GetString("MNT_NEG", resourceCulture);
            }
        }

        internal static string MNT_SUP {
            get {
                return ResourceManager.GetString("MNT_SUP", resourceCulture);
            }
        }

        internal static string MNT_TOT_0 {
            get {
                return ResourceManager.GetString("MNT_TOT_0", resourceCulture);
            }
        }
        
        internal static string MNT_TOT_MANQ_INF_0 {
            get {
                return ResourceManager.GetString("MNT_TOT_MANQ_INF_0", resourceCulture);
            }
        }

        internal static string MNT_TOT_NEG {
            get {
                return ResourceManager.GetString("MNT_TOT_NEG", resourceCulture);
            }
        }

        internal static string MNT_ZERO_NEG {
            get {
                return ResourceManager.GetString("MNT_ZERO_NEG", resourceCulture);
            }
        }
        
        internal static string NATURE_INVALIDE {
            get {
                return ResourceManager.GetString("NATURE_INVALIDE", resourceCulture);
            }
        }
        
        internal static string NATURE_LDP_INVALIDE {
            get {
                return ResourceManager.GetString("NATURE_LDP_INVALIDE", resourceCulture);
            }
        }
        
        internal static string NATURE_MANQ {
            get {
                return ResourceManager.GetString("NATURE_MANQ", resourceCulture);
            }
        }

        internal static string NB_JOUR_FORMAT {
            get {
                return ResourceManager.GetString("NB_JOUR_FORMAT", resourceCulture);
            }
        }

        internal static string NB_JOUR_INT_ZERO_NEG {
            get {
                return ResourceManager.GetString("NB_JOUR_INT_ZERO_NEG", resourceCulture);
            }
        }
        
        internal static string NB_JOUR_NEG {
            get {
                return ResourceManager.GetString("NB_JOUR_NEG", resourceCulture);
            }
        }

        internal static string NB_JOUR_PRESENT {
            get {
                return ResourceManager.GetString("NB_JOUR_PRESENT", resourceCulture);
            }
        }
        
        internal static string NB_JOURS_MANQ {
            get {
                return ResourceManager.GetString("NB_JOURS_MANQ", resourceCulture);
            }
        }

        internal static string NB_MIN_0 {
            get {
                return ResourceManager.GetString("NB_MIN_0", resourceCulture);
            }
        }
        
        internal static string NB_MIN_FORMAT {
            get {
                return ResourceManager.GetString("NB_MIN_FORMAT", resourceCulture);
            }
        }

        internal static string NB_MIN_MANQ {
            get {
                return ResourceManager.GetString("NB_MIN_MANQ", resourceCulture);
            }
        }
        
        internal static string NB_MIN_MANQ_INVALIDE {
            get {
                return ResourceManager.GetString("NB_MIN_MANQ_INVALIDE", resourceCulture);
            }
        }

        internal static string NB_MIN_SANS_DATE {
            get {
                return ResourceManager.GetString("NB_MIN_SANS_DATE", resourceCulture);
            }
        }
        
        internal static string NB_MIN_SUP_420 {
            get {
                return ResourceManager.GetString("NB_MIN_SUP_420", resourceCulture);
            }
        }

        internal static string NB_PASS_FORMAT {
            get {
                return ResourceManager.GetString("NB_PASS_FORMAT", resourceCulture);
            }
        }
        
        internal static string NB_PASS_SUP_100 {
            get {
                return ResourceManager.GetString("NB_PASS_SUP_100", resourceCulture);
            }
        }

        internal static string NB_PASSAGE_MANQ {
            get {
                return ResourceManager.GetString("NB_PASSAGE_MANQ", resourceCulture);
            }
        }
        
        internal static string NB_UO_MANQUANT {
            get {
                return ResourceManager.GetString("NB_UO_MANQUANT", resourceCulture);
            }
        }

        internal static string NB_UO_ZERO_NEG {
            get {
                return ResourceManager.GetString("NB_UO_ZERO_NEG", resourceCulture);
            }
        }
        
        internal static string SA_INTERV_NON_ACCEPTEE {
            get {
                return ResourceManager.GetString("SA_INTERV_NON_ACCEPTEE", resourceCulture);
            }
        }
        
        internal static string SA_INTERV_NON_DECLARE {
            get {
                return ResourceManager.GetString("SA_INTERV_NON_DECLARE", resourceCulture);
            }
        }
        
        internal static string SA_INTERV_NON_PRESENT {
            get {
                return ResourceManager.GetString("SA_INTERV_NON_PRESENT", resourceCulture);
            }
        }

        internal static string SAMT_NON_DECLARE {
            get {
                return ResourceManager.GetString("SAMT_NON_DECLARE", resourceCulture);
            }
        }
        
        internal static string SAMT_NON_PRESENTE {
            get {
                return ResourceManager.GetString("SAMT_NON_PRESENTE", resourceCulture);
            }
        }

        internal static string SEJ_ADM_MANQ {
            get {
                return ResourceManager.GetString("SEJ_ADM_MANQ", resourceCulture);
            }
        }
        
        internal static string SEJ_NON_TER_DATE_FIN_ABS {
            get {
                return ResourceManager.GetString("SEJ_NON_TER_DATE_FIN_ABS", resourceCulture);
            }
        }
        
        internal static string SEJ_NON_TER_DATE_FIN_SUP_MAXI {
            get {
                return ResourceManager.GetString("SEJ_NON_TER_DATE_FIN_SUP_MAXI", resourceCulture);
            }
        }
        
        internal static string SEJ_NON_TER_DATE_SUP_MAXI {
            get {
                return ResourceManager.GetString("SEJ_NON_TER_DATE_SUP_MAXI", resourceCulture);
            }
        }
        
        internal static string SEJ_PMSI_ABSENT_FIC {
            get {
                return ResourceManager.GetString("SEJ_PMSI_ABSENT_FIC", resourceCulture);
            }
        }
        
        internal static string SEJ_PMSI_MANQ {
            get {
                return ResourceManager.GetString("SEJ_PMSI_MANQ", resourceCulture);
            }
        }
        
        internal static string SEJ_TER_DATE_INF_MIN {
            get {
                return ResourceManager.GetString("SEJ_TER_DATE_INF_MIN", resourceCulture);
            }
        }
        
        internal static string SEJ_TER_DATE_SUP_MAX {
            get {
                return ResourceManager.GetString("SEJ_TER_DATE_SUP_MAX", resourceCulture);
            }
        }
        
        internal static string TYPE_DEP_INCOMP {
            get {
                return ResourceManager.GetString("TYPE_DEP_INCOMP", resourceCulture);
            }
        }
        
        internal static string TYPE_DEP_MANQ {
            get {
                return ResourceManager.GetString("TYPE_DEP_MANQ", resourceCulture);
            }
        }
        
        internal static string TYPE_DEP_NON_ACCEPTE {
            get {
                return ResourceManager.GetString("TYPE_DEP_NON_ACCEPTE", resourceCulture);
            }
        }

        internal static string UNICITE_CORRESP {
            get {
                return ResourceManager.GetString("UNICITE_CORRESP", resourceCulture);
            }
        }
    }
}
