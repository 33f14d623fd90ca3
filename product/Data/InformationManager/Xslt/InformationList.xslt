<?xml version="1.0" encoding="utf-8"?>
<!-- Applied to one Item element of InformationData.xml; the Item is the root of the input. -->
<xsl:stylesheet version="1.0"
                xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation">
  <xsl:output method="xml" indent="yes" omit-xml-declaration="yes" />

  <xsl:template match="/">
    <FlowDocument>
      <Section>
        <!-- Doubled braces: a single brace opens an attribute value template. -->
        <Paragraph Style="{{StaticResource HeadLine1Style}}">
          <Span><xsl:value-of select="Item/@Title" /></Span>
        </Paragraph>
        <List>
          <xsl:for-each select="Item/Entry">
            <ListItem>
              <Paragraph Style="{{StaticResource ListItemParagraphStyle}}">
                <Span><xsl:value-of select="concat(@Title, ': ', normalize-space(.))" /></Span>
              </Paragraph>
            </ListItem>
          </xsl:for-each>
        </List>
      </Section>
    </FlowDocument>
  </xsl:template>
</xsl:stylesheet>
