/*
 * Exposes the game-end and fever-wipe timeline directors, assigned in the inspector, as read-only
 * properties alongside what BaseView provides.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace TelvaBex.KataKoto
{
    public class GameUIView : BaseView
    {
        [SerializeField]
        private PlayableDirector gameEndDirector = default;

        [SerializeField]
        private PlayableDirector wipeOutDirector = default;

        public PlayableDirector GameEndDirector
        {
            get { return this.gameEndDirector; }
        }

        public PlayableDirector WipeOutDirector
        {
            get { return this.wipeOutDirector; }
        }
    }
}
