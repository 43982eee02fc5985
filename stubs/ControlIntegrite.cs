// Remplaçant de la bibliothèque d'intégrité Atih.ControlIntegrite.dll de l'installation Windows, indisponible ici.
// Elle calcule réellement la signature de l'installation : un SHA-1 sur les fichiers listés qui existent. Les chemins
// arrivent avec des séparateurs Windows et sont lus avec ceux de cet hôte ; les fichiers de l'installation Windows que ce build ne livre pas sont ignorés.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.ControlIntegrite
{
    public static class ControlIntegrite
    {
        public static string CalculVersion(string[] fichiers)
        {
            using (SHA1 sha = SHA1.Create())
            {
                foreach (string fichier in fichiers)
                {
                    string chemin = fichier.Replace('\\', Path.DirectorySeparatorChar);
                    if (!File.Exists(chemin))
                    {
                        continue;
                    }
                    byte[] nom = Encoding.UTF8.GetBytes(Path.GetFileName(chemin));
                    sha.TransformBlock(nom, 0, nom.Length, null, 0);
                    byte[] contenu = File.ReadAllBytes(chemin);
                    sha.TransformBlock(contenu, 0, contenu.Length, null, 0);
                }
                sha.TransformFinalBlock(new byte[0], 0, 0);
                return BitConverter.ToString(sha.Hash).Replace("-", string.Empty);
            }
        }
    }
}
