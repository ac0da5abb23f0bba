/*
 * Captain frame styles: Regular is 0, then Golden, Silver and Bronze.
 */
namespace Branevia.SuperstarSoccer.UI.CharacterVariation {
    public enum ECaptainFrameType {
        Regular,
        Golden,
        Silver,
        Bronze,
    }
}
