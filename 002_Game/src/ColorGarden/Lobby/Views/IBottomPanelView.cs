/*
 * Bottom lobby panel exposing the gallery button and buttons, with visibility toggles.
 */
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    public interface IBottomPanelView
    {
        RectTransform GalleryButton { get; }
        global::LobbyButtons Buttons { get; }

        void UpdateLobbyButtons(bool show);
        void SetActive(bool value);
    }
}
