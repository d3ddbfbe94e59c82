/*
 * Fills the final-score panel and offers the two exits: Show writes both numbers with the N0
 * format (thousands separators, no decimals) and activates the panel, and the buttons route
 * through the SharedUi singleton.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Game.Scripts.Logic
{
    public class GameOverScreen : MonoBehaviour
    {
        [SerializeField]
        private TextAdapter _scoreText;
        [SerializeField]
        private TextAdapter _highScoreText;

        public void Show(int score, int highScore)
        {
            _scoreText.text = score.ToString("N0");
            _highScoreText.text = highScore.ToString("N0");
            gameObject.SetActive(true);
        }

        public void OnClickedPlayAgain()
        {
            MonoSingleton<SharedUi>.instance.ReloadGameScene();
        }
        public void OnClickedBackToLobby()
        {
            MonoSingleton<SharedUi>.instance.LoadSubScene(0);
        }
    }
}
