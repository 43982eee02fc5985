<?xml version="1.0" encoding="utf-8"?>
<!-- Rapport HTML d'un contrôle : synthèse et détail des erreurs, rapports, anomalies LEG. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:param name="titre" select="'Synthèse des erreurs'" />
  <xsl:param name="fichier" />
  <xsl:param name="nbLignes" />
  <xsl:param name="nbErreurB" />
  <xsl:param name="nbErreurNB" />

  <xsl:template match="/">
    <html>
      <head>
        <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
        <title><xsl:value-of select="$titre" /></title>
        <style>
          body { font-family: Arial, sans-serif; font-size: 13px; }
          table { border-collapse: collapse; margin-bottom: 16px; }
          th, td { border: 1px solid #999; padding: 2px 6px; text-align: left; }
          th { background: #dde3ee; }
          .bloquant { color: #b00000; }
        </style>
      </head>
      <body>
        <h1><xsl:value-of select="$titre" /></h1>
        <xsl:if test="$fichier != ''">
          <p>
            Fichier : <xsl:value-of select="$fichier" /><br />
            Lignes lues : <xsl:value-of select="$nbLignes" /> -
            erreurs bloquantes : <xsl:value-of select="$nbErreurB" /> -
            erreurs non bloquantes : <xsl:value-of select="$nbErreurNB" />
          </p>
        </xsl:if>
        <xsl:if test="*/ERREUR_SYNTHESE">
          <h2>Synthèse des erreurs</h2>
          <table>
            <tr><th>Code erreur</th><th>Libellé</th><th>Nombre</th><th>Bloquant</th></tr>
            <xsl:for-each select="*/ERREUR_SYNTHESE">
              <tr>
                <xsl:if test="Bloquant = 'true'"><xsl:attribute name="class">bloquant</xsl:attribute></xsl:if>
                <td><xsl:value-of select="Code" /></td>
                <td><xsl:value-of select="Libelle" /></td>
                <td><xsl:value-of select="Nombre" /></td>
                <td><xsl:if test="Bloquant = 'true'">Oui</xsl:if><xsl:if test="Bloquant != 'true'">Non</xsl:if></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:if test="*/ERREUR_DETAIL">
          <h2>Détail des erreurs</h2>
          <table>
            <tr><th>Ligne</th><th>Code erreur</th><th>Libellé</th><th>Bloquant</th><th>Contenu</th></tr>
            <xsl:for-each select="*/ERREUR_DETAIL">
              <tr>
                <xsl:if test="Bloquant = 'true'"><xsl:attribute name="class">bloquant</xsl:attribute></xsl:if>
                <td><xsl:value-of select="NumLigne" /></td>
                <td><xsl:value-of select="Code" /></td>
                <td><xsl:value-of select="Libelle" /></td>
                <td><xsl:if test="Bloquant = 'true'">Oui</xsl:if><xsl:if test="Bloquant != 'true'">Non</xsl:if></td>
                <td><xsl:value-of select="Ligne" /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:for-each select="*/RAPPORT">
          <h2><xsl:value-of select="NumRapport" /> - <xsl:value-of select="Description" /></h2>
          <table>
            <xsl:for-each select="LIGNE">
              <tr>
                <xsl:for-each select="CELLULE">
                  <xsl:choose>
                    <xsl:when test="../Entete = 'true'"><th><xsl:value-of select="Valeur" /></th></xsl:when>
                    <xsl:otherwise><td><xsl:value-of select="Valeur" /></td></xsl:otherwise>
                  </xsl:choose>
                </xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <xsl:if test="*/ERREUR_LEG">
          <h2>Anomalies du fichier LEG</h2>
          <table>
            <tr><th>Séjour</th><th>Code</th><th>Libellé</th></tr>
            <xsl:for-each select="*/ERREUR_LEG">
              <tr>
                <td><xsl:value-of select="NumSejour" /></td>
                <td><xsl:value-of select="Code" /></td>
                <td><xsl:value-of select="Libelle" /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:if test="not(*/ERREUR_SYNTHESE or */RAPPORT or */ERREUR_LEG)">
          <p>Aucune erreur.</p>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
