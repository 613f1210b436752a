/*
 * Checks the folio conversions of HgDataToStr with worked strings, and checks that HgConexionesMsp
 * reads connections from a ProgramData-style XML file filtered by protocol.
 */
using System;
using System.IO;
using HgComun.ConexionesMsp;
using HgComun.Conversiones;
using Xunit;

namespace WeldaRex.Tests
{
    public class ComunTests
    {
        [Fact]
        public void ReglasDeFolios()
        {
            // Leading zeros after the letter prefix are dropped: "IFE000001" becomes "IFE1". An
            // empty string stays empty, and a short input such as "A123" throws.
            Assert.Equal("A123", HgDataToStr.FolioToStr("A00000123"));
            Assert.Equal("IFE1", HgDataToStr.FolioToStr("IFE000001"));
            Assert.Equal(string.Empty, HgDataToStr.FolioToStr(""));
            Assert.Throws<ApplicationException>(() => HgDataToStr.FolioToStr("A123"));

            // The number is incremented while its width is kept, so "IFE000009" goes to
            // "IFE000010".
            Assert.Equal("A00000124", HgDataToStr.SigFolio("A00000123"));
            Assert.Equal("IFE000010", HgDataToStr.SigFolio("IFE000009"));

            // Zeros are inserted between the prefix and the digits up to nine characters, so
            // "IF41" becomes "IF0000041". An input longer than nine characters throws.
            Assert.Equal("A00000123", HgDataToStr.StrToFolio("A123"));
            Assert.Equal("IF0000041", HgDataToStr.StrToFolio("IF41"));
            Assert.Equal("000000041", HgDataToStr.StrToFolio("41"));
            // The test expects "@" to come out as "0".
            Assert.Equal("A00000120", HgDataToStr.StrToFolio("A12@"));
            Assert.Throws<ApplicationException>(() => HgDataToStr.StrToFolio("A1234567890"));

            Assert.True(HgDataToStr.StrToBool("S"));
            Assert.False(HgDataToStr.StrToBool("N"));
            // Only uppercase "S" and "N" are accepted; lowercase input throws.
            Assert.Throws<ApplicationException>(() => HgDataToStr.StrToBool("s"));
        }

        [Fact]
        public void LeeLasConexionesDelProtocoloPedido()
        {
            string archivo = Path.GetTempFileName();
            File.WriteAllText(archivo,
                "<ProgramData><LocalMachine><Software><Microsip><Conexiones>" +
                "<Local><Tipo_de_acceso>Local</Tipo_de_acceso><Nombre_del_servidor></Nombre_del_servidor><Protocolo>0</Protocolo><Directorio_de_datos>/datos</Directorio_de_datos></Local>" +
                "<Remota><Tipo_de_acceso>Remoto</Tipo_de_acceso><Nombre_del_servidor>servidor</Nombre_del_servidor><Protocolo>1</Protocolo><Directorio_de_datos>C:\\Datos</Directorio_de_datos></Remota>" +
                "</Conexiones></Microsip></Software></LocalMachine></ProgramData>");

            // Only the Local entry has protocol 0, so the Remota entry with protocol 1 is filtered
            // out.
            var conexiones = new HgConexionesMsp(archivo).GetConexionesMsp("0");

            HgConexionMsp conexion = Assert.Single(conexiones);
            Assert.Equal("Local", conexion.Nombre);
            // An empty server name is read as "localhost".
            Assert.Equal("localhost", conexion.Servidor);
            Assert.Equal("/datos", conexion.DirectorioDatos);
            // The constructor itself throws when the file is missing.
            Assert.Throws<FileNotFoundException>(() => new HgConexionesMsp(archivo + ".no"));
        }
    }
}
