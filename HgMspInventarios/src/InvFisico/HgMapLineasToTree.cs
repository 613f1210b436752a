/*
 * Loads article groups and their lines from the database into a two-level tree, for either an
 * ASP.NET or a WinForms TreeView, and reads back the ids of the checked lines. The Fill methods
 * put group nodes at the top and line nodes beneath them, storing each id as the node's Value
 * (web) or Tag (WinForms). The GetLineasIds methods depend on that layout, visiting only
 * second-level nodes and parsing those stored ids as integers.
 */
using System.Collections.Generic;
using WinForms = System.Windows.Forms;
using WebControls = System.Web.UI.WebControls;
using System.Data.Common;

namespace HgMspInventarios.InvFisico
{
    public class HgMapLineasToTree
    {
        /// <summary>
        /// Rows come sorted by group name then line name, so the Fill methods see all rows of a
        /// group together and create each group node once.
        /// </summary>
        public const string cSelectGruposLineas = "select a.grupo_linea_id, a.nombre as grupo, b.linea_articulo_id, b.nombre as linea from grupos_lineas a join lineas_articulos b on a.grupo_linea_id = b.grupo_linea_id order by a.nombre, b.nombre";

        public static void FillTreeWeb(DbConnection pConnBd, WebControls.TreeView pTree)
        {
            try
            {
                // The method opens the connection itself and closes it in finally even when the
                // query throws, so it expects a closed connection.
                pConnBd.Open();

                DbCommand bdCommand = pConnBd.CreateCommand();
                bdCommand.CommandType = System.Data.CommandType.Text;
                bdCommand.CommandText = cSelectGruposLineas;

                DbDataReader bdDataReader = bdCommand.ExecuteReader();

                // Starting from "0" means the first row with any other id opens both a group node
                // and a line node.
                string lGrupoId = "0";
                string lLineaId = "0";
                WebControls.TreeNode Node = new WebControls.TreeNode();
                WebControls.TreeNode GrupoNode = new WebControls.TreeNode();

                while (bdDataReader.Read())
                {
                    // A new group id starts a new top-level node. Line rows that follow attach to
                    // it through GrupoNode.
                    if (lGrupoId != bdDataReader["grupo_linea_id"].ToString())
                    {
                        lGrupoId = bdDataReader["grupo_linea_id"].ToString();
                        Node = new WebControls.TreeNode(bdDataReader["grupo"].ToString(), lGrupoId);
                        // None keeps a click on the node from raising selection events.
                        Node.SelectAction = WebControls.TreeNodeSelectAction.None;
                        GrupoNode = Node;
                        pTree.Nodes.Add(Node);
                    }
                    // A line node is added only when its id differs from the previous row's, and
                    // it always goes under the current group.
                    if (lLineaId != bdDataReader["linea_articulo_id"].ToString())
                    {
                        lLineaId = bdDataReader["linea_articulo_id"].ToString();
                        Node = new WebControls.TreeNode(bdDataReader["linea"].ToString(), lLineaId);
                        Node.SelectAction = WebControls.TreeNodeSelectAction.None; 
                        GrupoNode.ChildNodes.Add(Node);
                    }
                }
                bdDataReader.Close();
            }
            finally
            {
                pConnBd.Close();
            }
        }

        public static void FillTreeWin(DbConnection pConnBd, WinForms.TreeView pTree)
        {    
            try
            {
                pConnBd.Open();

                DbCommand bdCommand = pConnBd.CreateCommand();
                bdCommand.CommandType = System.Data.CommandType.Text;
                bdCommand.CommandText = cSelectGruposLineas;

                DbDataReader bdDataReader = bdCommand.ExecuteReader();

                string lGrupoId = "0";
                string lLineaId = "0";
                WinForms.TreeNode Node = new WinForms.TreeNode();
                WinForms.TreeNode GrupoNode = new WinForms.TreeNode();

                while (bdDataReader.Read())
                {
                    // Same grouping as FillTreeWeb; WinForms nodes have no Value, so the id goes
                    // in Tag as a string.
                    if (lGrupoId != bdDataReader["grupo_linea_id"].ToString())
                    {
                        lGrupoId = bdDataReader["grupo_linea_id"].ToString();
                        Node = new WinForms.TreeNode(bdDataReader["grupo"].ToString());
                        Node.Tag = lGrupoId;
                        GrupoNode = Node;
                        pTree.Nodes.Add(Node);
                    }
                    if (lLineaId != bdDataReader["linea_articulo_id"].ToString())
                    {
                        lLineaId = bdDataReader["linea_articulo_id"].ToString();
                        Node = new WinForms.TreeNode(bdDataReader["linea"].ToString());
                        Node.Tag = lLineaId;
                        GrupoNode.Nodes.Add(Node);
                    }
                }
                bdDataReader.Close();
            }
            finally
            {
                pConnBd.Close();
            }    
        }

        /// <summary>
        /// Only line nodes count: a checked group node adds nothing unless its lines are checked
        /// too. An empty list means no line was checked.
        /// </summary>
        public static List<int> GetLineasIdsWeb(WebControls.TreeView pTree)
        {
            List<int> lLineasIds = new List<int>();


            foreach (WebControls.TreeNode lGrupoNode in pTree.Nodes){
                foreach (WebControls.TreeNode lLineaNode in lGrupoNode.ChildNodes)
                {
                    if (lLineaNode.Checked)
                    {
                        // Value holds the line id written by FillTreeWeb; int.Parse throws if a
                        // node carries a non-numeric value.
                        lLineasIds.Add(int.Parse(lLineaNode.Value));
                    }
                }
            }
            return lLineasIds;
        }

        public static List<int> GetLineasIdsWin(WinForms.TreeView pTree) 
        {
            List<int> lLineasIds = new List<int>();


            foreach (WinForms.TreeNode lGrupoNode in pTree.Nodes){
                foreach (WinForms.TreeNode lLineaNode in lGrupoNode.Nodes)
                {
                    if (lLineaNode.Checked)
                    {
                        // Tag was set to the id string in FillTreeWin, so ToString returns it
                        // unchanged for parsing.
                        lLineasIds.Add(int.Parse(lLineaNode.Tag.ToString()));
                    }
                }
            }
            return lLineasIds;
        }
    }
}
