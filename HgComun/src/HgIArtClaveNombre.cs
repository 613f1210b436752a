/*
 * Contract for objects exposing Id, ClaveArt, ArtId and ArtNombre.
 */
namespace HgComun
{
    public interface HgIArtClaveNombre
    {
        int Id { get; set; }      
        string ClaveArt { get; set; }
        int ArtId { get; set; }
        string ArtNombre { get; set; }
    }
}
