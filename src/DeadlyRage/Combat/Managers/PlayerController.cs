/*
 * Turns keyboard keys, the touch gestures from GestureDetector and calls to Move into combat
 * commands for the current player person. StartProcess reads input and stores at most one pending
 * PlayerCommand plus a MoveCommand that is rebuilt on every call. FixedProcess then executes the
 * pending command when the person can, or drops it once _commandDuration has passed. The AllowOnly
 * methods restrict input to one kind of action and invoke a callback when the player performs it;
 * AllowAll lifts the restriction. While a cutscene is on, input only skips the cutscene or its
 * dialog.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using TorvaRio.DeadlyRage.Skills;

using Input = UnityEngine.Input;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class PlayerController : Manager<IPlayerController>, IPlayerController
    {
        #region Fields
        private IPerson _player;

        /// <summary>
        /// Seconds a pending command waits for the person to become able to run it; with 0.5, a
        /// command stamped at 10.0 is dropped at the first fixed step at or after 10.5.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs( "commandDuration" )]
        [SerializeField]
        private float _commandDuration = 0.5f;
        private bool _cutscene;
        private GestureDetector _gestureDetector;

        private bool _active = true;
        /// <summary>
        /// _active is set through SetActive and SetCutScene, _personControlled through
        /// ChangePersonControllEvent; PersonControlled needs both to be true.
        /// </summary>
        private bool _personControlled = true;

        /// <summary>
        /// _allowedSkill, _fixedDirection and _allowedDirection are read only while
        /// _allowedActionType is not All.
        /// </summary>
        private Skill _allowedSkill;
        private bool _fixedDirection;
        private Direction _allowedDirection;

        private ICombatManager _combatManager;
        private ICombatCutsceneManager _combatCutsceneManager;
        private ITargetsManager _targetsManager;
        private IEventManager _eventManager;

        /// <summary>
        /// Holds a single pending action; SetCommand overwrites it, so only the latest input within
        /// the window is executed.
        /// </summary>
        private PlayerCommand _command;
        /// <summary>
        /// Rebuilt on every StartProcess from the current input; it stays null when no single
        /// direction is held.
        /// </summary>
        private MoveCommand _moveCommand;
        /// <summary>
        /// Last value passed to Move; it counts as held on every frame until Move is called with
        /// another value.
        /// </summary>
        private Vector2 _moveDirection;

        private PlayerActionType _allowedActionType = PlayerActionType.All;
        /// <summary>
        /// Invoked when the player performs the action the current restriction allows; AllowAll
        /// clears it.
        /// </summary>
        private Action _onAllowedActionDone;

        #endregion

        #region Properties
        private bool PersonControlled => _player != null && _active && _personControlled;
        #endregion

        #region UnityMethods
        #endregion

        #region Methods
        protected override void OnInit( Context context )
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager = context.Get<IEventManager>();
            _gestureDetector = context.Get<GestureDetector>();
            _combatCutsceneManager = context.Get<ICombatCutsceneManager>();

            _gestureDetector.OnGesture.AddListener( OnGesture );

            // The player is first resolved from the combat manager's name; the OnPlayerChange
            // subscription below keeps it current after a swap.
            _player = _targetsManager.GetPerson( _combatManager.PlayerName );

            _combatManager.OnPlayerChange += SetPlayer;
            _eventManager.AddListener<ChangePersonControllEvent>( OnChangePersonControll, true );
        }

        protected override void StartProcess()
        {
            // During a cutscene no combat input is read: Escape skips the whole cutscene and Space
            // skips the current dialog line.
            if ( _cutscene )
            {
                if ( Input.GetKeyDown( KeyCode.Escape ) )
                {
                    _combatCutsceneManager.SkipCutscene();
                }

                if ( Input.GetKeyDown( KeyCode.Space ) )
                {
                    _combatCutsceneManager.SkipDialog();
                }
            }
            else if ( PersonControlled )
            {
                // Casts are read before movement; both can be produced in the same frame because
                // they are stored in separate fields.
                ReceiveCastCommand();
                ReceiveMoveCommand();
            }
        }

        protected override void FixedProcess()
        {
            if ( _cutscene || !PersonControlled )
            {
                return;
            }

            // Turning is applied on every fixed step while a direction is held, whether or not a
            // command runs in the same step.
            if ( _moveCommand != null && _player.CanTurn )
            {
                _player.Turn( _moveCommand.direction );
            }

            if ( _command != null )
            {
                // Expiry is checked before executability, so a command that is still blocked after
                // _commandDuration is dropped instead of executed.
                if ( Time.time - _command.time >= _commandDuration )
                {
                    _command = null;
                }
                else if ( _command.command.IsCanExecute( _player ) )
                {
                    // A non-repeat cast takes its direction at execution time: the held move
                    // direction, or otherwise the person's current facing. Repeat casts from A, D
                    // and side swipes keep the direction they were given.
                    if ( _command.command is CastCommand && !_command.repeat )
                    {
                        CastCommand cast = ( CastCommand )_command.command;
                        cast.Direction = _moveCommand == null ? _player.Direction : _moveCommand.direction;
                    }

                    _player.ExecuteCommand( _command.command );
                    _command = null;
                }
                else if ( _command.command is CastCommand )
                {
                    CanCastResult result = _player.CheckCanCast( ( ( CastCommand )_command.command ).SkillName );
                    if ( result.noFury && result.personCanCast )
                    {
                        _eventManager.TriggerEvent<CantCastSkill>( new CantCastSkill { noFury = true } );
                        _command = null;
                    }
                }
            }
            else if ( _moveCommand != null && _moveCommand.IsCanExecute( _player ) )
            {
                _player.ExecuteCommand( _moveCommand );
            }
        }

        /// <summary>
        /// The Time.time stamp is what FixedProcess compares with _commandDuration.
        /// </summary>
        private void SetCommand( PersonCommand personCommand, bool repeat = false )
        {
            _command = new PlayerCommand( personCommand, repeat )
            {
                time = Time.time
            };
        }

        public void Move( Vector2 moveDirection )
        {
            _moveDirection = moveDirection;
        }

        private void ReceiveMoveCommand()
        {
            // Cleared first so that a frame with no valid direction leaves the person with no move
            // command.
            if ( _moveCommand != null )
            {
                _moveCommand = null;
            }

            // Under a Skill or Item restriction no move command is built, so the person does not
            // walk.
            if ( _allowedActionType != PlayerActionType.All && _allowedActionType != PlayerActionType.Move )
            {
                return;
            }

            bool moveLeft = false;
            bool moveRight = false;

            // Only a Move value equal to Vector2.right or Vector2.left counts; zero, diagonal or
            // vertical vectors add no direction.
            if ( _moveDirection == Vector2.right )
            {
                moveRight = true;
            }
            else if ( _moveDirection == Vector2.left )
            {
                moveLeft = true;
            }

            // Arrow keys are combined with _moveDirection; if left and right are both set, the two
            // cancel and no move command is built.
            if ( Input.GetKey( KeyCode.RightArrow ) )
            {
                moveRight = true;
            }

            if ( Input.GetKey( KeyCode.LeftArrow ) )
            {
                moveLeft = true;
            }

            // Under a Move restriction the callback runs on every call while exactly one direction
            // is held, so it can fire on many consecutive frames.
            if ( _allowedActionType == PlayerActionType.Move )
            {
                if ( ( moveRight && !moveLeft ) || ( moveLeft && !moveRight ) )
                {
                    if ( _fixedDirection && ( ( _allowedDirection == Direction.Left && !moveLeft ) || ( _allowedDirection == Direction.Right && !moveRight ) ) )
                    {
                        return;
                    }

                    _onAllowedActionDone?.Invoke();
                }
            }
            // Example: Vector2.right from Move while the left arrow is held sets both flags, so
            // neither branch runs.
            if ( moveRight && !moveLeft )
            {
                _moveCommand = new MoveCommand
                {
                    direction = Direction.Right
                };
            }
            else if ( moveLeft && !moveRight )
            {
                _moveCommand = new MoveCommand
                {
                    direction = Direction.Left
                };
            }
        }

        /// <summary>
        /// Only one key is taken per frame, in the order E, W, A, D, S, R, Q. Each cast key reads a
        /// control slot (0, 1, 2, 3 or 5); A and D share slot 2 with a fixed direction and repeat
        /// set.
        /// </summary>
        private void ReceiveCastCommand()
        {
            if ( Input.GetKeyDown( KeyCode.E ) )
            {
                CastSkill( _player.Data.GetControl( 0 ), _player.Direction );
            }

            else if ( Input.GetKeyDown( KeyCode.W ) )
            {
                CastSkill( _player.Data.GetControl( 1 ), _player.Direction );
            }

            else if ( Input.GetKeyDown( KeyCode.A ) )
            {
                CastSkill( _player.Data.GetControl( 2 ), Direction.Left, true );
            }

            else if ( Input.GetKeyDown( KeyCode.D ) )
            {
                CastSkill( _player.Data.GetControl( 2 ), Direction.Right, true );
            }

            else if ( Input.GetKeyDown( KeyCode.S ) )
            {
                CastSkill( _player.Data.GetControl( 3 ), _player.Direction );
            }

            else if ( Input.GetKeyDown( KeyCode.R ) )
            {
                CastSkill( _player.Data.GetControl( 5 ), _player.Direction );
            }
            else if ( Input.GetKeyDown( KeyCode.Q ) )
            {
                UsePotion();
            }
        }

        /// <summary>
        /// Entering a cutscene also goes through SetActive, which raises ChangePlayerControll;
        /// leaving it turns control back on.
        /// </summary>
        public void SetCutScene( bool cutscene )
        {
            _cutscene = cutscene;
            SetActive( !cutscene );
        }

        /// <summary>
        /// Restricts input to this skill in any direction; a null action keeps whatever callback
        /// was set before.
        /// </summary>
        public void AllowOnlySkill( Skill skill, Action action )
        {
            _allowedActionType = PlayerActionType.Skill;
            _allowedSkill = skill;
            _fixedDirection = false;

            if ( action != null )
            {
                _onAllowedActionDone = action;
            }
        }

        /// <summary>
        /// Same as the overload above, but the cast must also be given this direction (only A, D
        /// and side swipes pass an explicit one).
        /// </summary>
        public void AllowOnlySkill( Skill skill, Direction direction, Action action )
        {
            _allowedActionType = PlayerActionType.Skill;
            _fixedDirection = true;
            _allowedDirection = direction;
            _allowedSkill = skill;

            if ( action != null )
            {
                _onAllowedActionDone = action;
            }
        }

        /// <summary>
        /// Restricts input to walking; a null action keeps the previous callback.
        /// </summary>
        public void AllowOnlyMove( Action action )
        {
            _allowedActionType = PlayerActionType.Move;
            _fixedDirection = false;

            if ( action != null )
            {
                _onAllowedActionDone = action;
            }
        }

        /// <summary>
        /// Restricts input to item use, which only UsePotion performs; a null action keeps the
        /// previous callback.
        /// </summary>
        public void AllowOnlyItem( Action action )
        {
            _allowedActionType = PlayerActionType.Item;

            if ( action != null )
            {
                _onAllowedActionDone = action;
            }
        }

        public void AllowAll()
        {
            _allowedActionType = PlayerActionType.All;
            _onAllowedActionDone = null;
        }

        /// <summary>
        /// Gestures mirror the keys: Tap acts like E, side swipes like A and D, SwipeUp like W,
        /// SwipeDown like S and MultiSwipeDown like R. During a cutscene a Tap only skips the
        /// current dialog line.
        /// </summary>
        private void OnGesture( Gesture gesture )
        {
            if ( _cutscene )
            {
                if ( gesture.type == GestureType.Tap )
                {
                    _combatCutsceneManager.SkipDialog();
                }
            }
            else if ( PersonControlled )
            {
                switch ( gesture.type )
                {
                    case GestureType.Tap:
                        CastSkill( _player.Data.GetControl( 0 ), _player.Direction );
                        break;

                    case GestureType.SwipeLeft:
                        CastSkill( _player.Data.GetControl( 2 ), Direction.Left, true );
                        break;

                    case GestureType.SwipeRight:
                        CastSkill( _player.Data.GetControl( 2 ), Direction.Right, true );
                        break;

                    case GestureType.SwipeUp:
                        CastSkill( _player.Data.GetControl( 1 ), _player.Direction );
                        break;

                    case GestureType.SwipeDown:
                        CastSkill( _player.Data.GetControl( 3 ), _player.Direction );
                        break;

                    case GestureType.MultiSwipeDown:
                        CastSkill( _player.Data.GetControl( 5 ), _player.Direction );
                        break;
                }
            }
        }

        /// <summary>
        /// A slot value of -1 means no skill is assigned, and the input is ignored. Under a Skill
        /// restriction the callback fires once name and direction match, before the availability
        /// check, so it fires even if the cast is then refused.
        /// </summary>
        private void CastSkill( int skillNumber, Direction direction, bool repeat = false )
        {
            if ( skillNumber == -1 ||
                 ( _allowedActionType != PlayerActionType.All && _allowedActionType != PlayerActionType.Skill ) )
            {
                return;
            }

            var skills = _player.GetSkills();
            // The control slot value is used directly as an index into the person's skill list.
            var skill = skills[ skillNumber ];

            if ( _allowedActionType == PlayerActionType.Skill )
            {
                if ( skill.name != _allowedSkill.name || ( _fixedDirection && _allowedDirection != direction ) )
                {
                    return;
                }

                _onAllowedActionDone?.Invoke();
            }

            // An unavailable skill is never stored, so it cannot replace a command that is already
            // pending.
            if ( !_player.CheckCanCast( skill.name ).available )
            {
                return;
            }

            SetCommand( new CastCommand { SkillName = skill.name, Direction = direction }, repeat );
        }

        /// <summary>
        /// Entry point that bypasses StartProcess, so it repeats the cutscene and control checks;
        /// it acts like the R key.
        /// </summary>
        public void UseUlt()
        {
            if ( _cutscene || !PersonControlled )
            {
                return;
            }
            CastSkill( _player.Data.GetControl( 5 ), _player.Direction );
        }

        /// <summary>
        /// Also reached from the Q key; the potion is queued without any check here, and whether it
        /// can run is decided in FixedProcess.
        /// </summary>
        public void UsePotion()
        {
            if ( _cutscene || !PersonControlled )
            {
                return;
            }

            if ( _allowedActionType != PlayerActionType.All && _allowedActionType != PlayerActionType.Item )
            {
                return;
            }

            if ( _allowedActionType == PlayerActionType.Item )
            {
                _onAllowedActionDone?.Invoke();
            }
            SetCommand( new UseItemCommand { ItemType = ItemType.Potion } );
        }

        private void OnChangePersonControll( ChangePersonControllEvent data )
        {
            // Only a changed value is stored; this flag is separate from _active, which SetActive
            // controls.
            if ( _personControlled == data.active )
            {
                return;
            }

            _personControlled = data.active;
        }

        public void SetActive( bool active )
        {
            _active = active;
            // Other listeners learn of the change through ChangePlayerControll; _personControlled
            // is not affected.
            _eventManager.TriggerEvent<ChangePlayerControll>( new ChangePlayerControll { controlOn = active } );
        }

        private void SetPlayer( string playerName )
        {
            // Dropping the pending command keeps an action queued for the previous person from
            // running on the new one.
            _command = null;
            _player = _targetsManager.GetPerson( playerName );
        }
        #endregion
    }

    /// <summary>
    /// Pending input: the command itself, the Time.time at which SetCommand stored it, and whether
    /// a cast keeps its given direction.
    /// </summary>
    public class PlayerCommand
    {
        public PersonCommand command;
        public float time;
        public bool repeat;

        public PlayerCommand( PersonCommand command, bool repeat = false )
        {
            this.command = command;
            this.repeat = repeat;
        }
    }
}
