/*
 * Drives tutorial steps that pause the fight until the player does one thing. Each Wait method
 * stores a callback, sets the time scale to zero and tells the player controller to allow only a
 * skill, a move or an item, passing AllowAllActions as the completion callback. Only one step can
 * be pending, since a new Wait call replaces the stored callback. SetItemType separately steers
 * the open menu panel to an item category.
 */
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.DeadlyRage.UI;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class TutorialManager : Manager<ITutorialManager>, ITutorialManager
    {
        /// <summary>
        /// Callback of the pending step, run once and then cleared by AllowAllActions.
        /// </summary>
        private System.Action _action;

        private MainMenuUI _mainMenuUi;
        private ICombatManager _combatManager;
        private IPlayerController _playerController;

        protected override void OnInit(Context context)
        {
            _mainMenuUi = context.GetOrNull<MainMenuUI>();
            _combatManager = context.GetOrNull<ICombatManager>();
            _playerController = context.GetOrNull<IPlayerController>();
        }

        public void WaitForCast(Skill skill, System.Action action)
        {
            _action = action;
            _combatManager.SetTimeScale(0f);
            _playerController.AllowOnlySkill(skill, AllowAllActions);
        }

        public void WaitForCast(Skill skill, Direction direction, System.Action action)
        {
            _action = action;
            _combatManager.SetTimeScale(0f);
            _playerController.AllowOnlySkill(skill, direction, AllowAllActions);
        }

        public void WaitForMove(System.Action action)
        {
            _action = action;
            _combatManager.SetTimeScale(0f);
            _playerController.AllowOnlyMove(AllowAllActions);
        }

        public void WaitForItem(System.Action action)
        {
            _action = action;
            _combatManager.SetTimeScale(0f);
            _playerController.AllowOnlyItem(AllowAllActions);
        }

        /// <summary>
        /// Only the hero settings window and the market window react. The market opens its potion
        /// tab for potions and its item tab for any other type; other panels are left untouched.
        /// </summary>
        public void SetItemType(ItemType itemType)
        {
            var panel = _mainMenuUi.CurrentPanel;
            
            if (panel is HeroSettingsWindow)
            {
                var heroSettingsWindow = (HeroSettingsWindow) panel;
                heroSettingsWindow.ChangeItemTypeFilter(itemType);
            }
            else if (panel is MarketWindow)
            {
                var marketWindow = (MarketWindow) panel;

                if (itemType == ItemType.Potion)
                {
                    marketWindow.ShowPotionTap(false);
                }
                else
                {
                    marketWindow.ShowItemTap(false);
                }
            }
        }

        /// <summary>
        /// The order matters: time and input are restored and the step is cleared before the
        /// callback runs, so the callback can start the next Wait step.
        /// </summary>
        private void AllowAllActions()
        {
            _combatManager.SetTimeScale(1f);
            _playerController.AllowAll();
            System.Action action = _action;
            _action = null;
            action();
        }
    }
}
