/*
 * Carries only an integer club id, which is 0 in a default instance.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.View {
    public struct ChooseClubScreenData {
        public int PlayerClubId;
    }
}
