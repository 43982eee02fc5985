using System;

namespace Quatevia.ENCC.AramisBase.Common
{
    /// <summary>
    /// Erreur d'Aramis : le message est celui de l'erreur d'origine, la source est la méthode qui l'a relevée.
    /// </summary>
    public class AramisException : Exception
    {
        public AramisException(Exception inner, string source)
            : base(inner.Message, inner)
        {
            Source = source;
        }

        public AramisException(string message, string source)
            : base(message)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Information à donner à l'utilisateur plutôt qu'une erreur.
    /// </summary>
    public class AramisInfoException : Exception
    {
        public AramisInfoException(string message)
            : this(message, "Information")
        {
        }

        public AramisInfoException(string message, string titre)
            : base(message)
        {
            Titre = titre;
        }

        public string Titre { get; private set; }
    }
}
