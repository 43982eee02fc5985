using System;
using System.Diagnostics;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Contrôle de base des écrans d'Aramis.
    /// </summary>
    public class ucBase : UserControl
    {
        public ucBase()
        {
        }

        /// <summary>Affiche l'erreur à l'utilisateur.</summary>
        protected void AfficherErreur(Exception ex)
        {
            MessageEnc.MessageException(ex);
        }

        /// <summary>Trace l'erreur puis l'affiche.</summary>
        protected void TraiterErreur(Exception ex)
        {
            Trace.WriteLine(ex.ToString());
            AfficherErreur(ex);
        }
    }
}
