namespace Quatevia.ENCC.Aramis.Service {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Service.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ARCHIVE_INTROUVABLE {
            get {
                return ResourceManager.GetString("ARCHIVE_INTROUVABLE", resourceCulture);
            }
        }
        
        public static string AUCUN_FICHIER {
            get {
                return ResourceManager.GetString("AUCUN_FICHIER", resourceCulture);
            }
        }

        public static string ERR_SIGNATURE_NULL {
            get {
                return ResourceManager.GetString("ERR_SIGNATURE_NULL", resourceCulture);
            }
        }

        public static string ERREUR_BLOQUANTE {
            get {
                return ResourceManager.GetString("ERREUR_BLOQUANTE", resourceCulture);
            }
        }

        public static string ERREUR_CREATION_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_CREATION_TABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_DROP_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_DROP_TABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_FICHIER_IMPORT_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_FICHIER_IMPORT_INTROUVABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_IDENTIFICATION_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_IDENTIFICATION_INTROUVABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_INSERTION_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_INSERTION_TABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_RPSS_FICHIER_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_RPSS_FICHIER_INTROUVABLE", resourceCulture);
            }
        }
        
        public static string ERREUR_RPSS_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_RPSS_INTROUVABLE", resourceCulture);
            }
        }

        public static string ERREUR_TRA_FICHIER_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_TRA_FICHIER_INTROUVABLE", resourceCulture);
            }
        }

        public static string ERREUR_UPDATE_IDENT {
            get {
                return ResourceManager.GetString("ERREUR_UPDATE_IDENT", resourceCulture);
            }
        }
        
        public static string IMPOSSIBLE_DEZIPPER {
            get {
                return ResourceManager.GetString("IMPOSSIBLE_DEZIPPER", resourceCulture);
            }
        }
    }
}
