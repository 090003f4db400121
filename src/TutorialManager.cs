/*
 * Runs the first-run tutorial as a state machine whose states and transitions are all built in
 * InitMachine. Awake publishes the component as a static instance that survives scene loads. Start
 * reads two persisted flags and either destroys the object at once or builds the machine. Each
 * state's onEnter and onExit dispatch UI and control events. Each transition registers its trigger
 * on a named event in its own onEnter and removes it in onExit, so every trigger listens only
 * while its transition is live. The path runs from waiting for the game to load, through reload
 * and kill prompts and a drop pickup, to a finished state that stores the passed flag and tears
 * everything down.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Name passed back to whoever invokes the modulesInitialization delegate while the initialized
    /// state is active.
    /// </summary>
    public const string tutorialModuleName = "[ raza ] Tutorial";

    /// <summary>
    /// Granted for free when the initialized state is entered, but only if the player owns none.
    /// </summary>
    public ClipItem clip;
    /// <summary>
    /// Only its itemKey is used, sent with switchToPrimary when the waiting state is entered.
    /// </summary>
    public WeaponItem desertEagleItem;
    /// <summary>
    /// The running tutorial machine; set to null after ForcePassTutorial, after the finished state,
    /// and briefly during a main-menu restart before the replacement is built.
    /// </summary>
    private StateMachine machine;
    /// <summary>
    /// Replaced in the waiting state by the PlayerWeapon found on the camera-controller owner, so
    /// any value assigned in the Inspector is overwritten there.
    /// </summary>
    public PlayerWeapon playerWeapon;

    /// <summary>
    /// Points at whichever manager ran Awake last; nothing here clears it when the object is
    /// destroyed.
    /// </summary>
    public static TutorialManager instance {get; private set;}
    /// <summary>
    /// DontDestroyOnLoad keeps this manager, and the machine it owns, alive across scene loads.
    /// </summary>
    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Any stored value above zero counts as passed, which matches the 1 written by
    /// ForcePassTutorial and by the finished state.
    /// </summary>
    public bool TutorialPassed()
    {
        return ObscuredPrefs.GetInt("tutorialPassed") > 0;
    }

    /// <summary>
    /// Exits and drops any running machine, then writes the passed flag. Unlike the finished state,
    /// it does not call ObscuredPrefs.Save, destroy the object or dispatch the end-of-tutorial
    /// events.
    /// </summary>
    public void ForcePassTutorial()
    {
        if (machine != null)
        {
            machine.Exit();
            machine = null;
        }
        ObscuredPrefs.SetInt("tutorialPassed", 1);
    }

    void Start()
    {
        bool tutorialPassed = ObscuredPrefs.GetInt("tutorialPassed") > 0;
        // The tutorial is skipped when the passed flag is above zero or when
        // LOADER_LOGIC_FIRST_TIME holds any nonzero value; the explicit default of 0 makes a
        // missing key count as not set.
        bool firstTimeTutorial = ObscuredPrefs.GetInt("LOADER_LOGIC_FIRST_TIME", 0) != 0;
        if (tutorialPassed || firstTimeTutorial)
        {
            // Unity defers Destroy to the end of the frame, so the EnableMissionsBar dispatch
            // below still runs from this component.
            Destroy(gameObject);
            Evt.Dispatch("EnableMissionsBar");
        }
        else
        {
            InitMachine();
        }
    }

    /// <summary>
    /// Creates fresh states, transitions and closures on every call, then enters the machine.
    /// Called from Start, and again by the main-menu restart handler.
    /// </summary>
    void InitMachine()
    {
        machine = new StateMachine();

        // Restart handler: exits and drops the current machine, then recursively builds a new one,
        // so leaving to the main menu starts the tutorial over from the initialized state. The old
        // machine's onExit unregisters this delegate, and the new machine registers its own
        // instance.
        EvtDelegate exitTutorial = () =>
        {
            machine.Exit();
            machine = null;
            InitMachine();
        };
        
        // Registered on machine entry and removed on exit, so only the active machine's
        // exitTutorial reacts to ExitToMainMenuClicked.
        machine.onEnter += delegate
        {
            EvtBase<EvtDelegate>.Register("ExitToMainMenuClicked", exitTutorial);
        };
        machine.onExit += delegate
        {
            EvtBase<EvtDelegate>.Unregister("ExitToMainMenuClicked", exitTutorial);
        };

        //Состояния
        State initializedState = new State();
        State waitingState = new State();
        State lookUpState = new State();
        State reloadFireState = new State();
        State waitState = new State();
        State noLimitsState = new State();
        State switchWeaponState = new State();
        State killOneState = new State();
        State enemiesGoneState = new State();
        State aimShotState = new State();
        State waitForDropsState = new State();
        State collectDropsState = new State();
        State finishedState = new State();

        machine.Add(initializedState);
        machine.Add(waitingState);
        machine.Add(lookUpState);
        machine.Add(reloadFireState);
        machine.Add(waitState);
        machine.Add(noLimitsState);
        machine.Add(switchWeaponState);
        machine.Add(killOneState);
        machine.Add(enemiesGoneState);
        machine.Add(aimShotState);
        machine.Add(waitForDropsState);
        machine.Add(collectDropsState);
        machine.Add(finishedState);

        // Ждём, пока игра себя прогрузит
        {
            // While the initialized state is active, modulesInitialization requests are answered
            // by calling back with this module's name. LauncherStart requests are answered by
            // invoking their callback at once.
            EvtDelegate<System.Action<string>> modulesInitialization =
                callback => { callback(tutorialModuleName); };
            EvtDelegate<System.Action> launcherLock = callback => { callback(); };

            initializedState.onEnter += () =>
            {
                EvtBase<EvtDelegate<System.Action<string>>>.Register("modulesInitialization", modulesInitialization);
                EvtBase<EvtDelegate<System.Action>>.Register("LauncherStart", launcherLock);
                // Ensures at least one clip: with 0 owned, one is added for free; with 2 owned,
                // nothing changes.
                if (PersistentDataAccessors.AmountOfItem(clip) <= 0)
                {
                    PersistentDataAccessors.AddItemFree(clip, 1);
                }
            };
            initializedState.onExit += () =>
            {
                EvtBase<EvtDelegate<System.Action<string>>>.Unregister("modulesInitialization", modulesInitialization);
                EvtBase<EvtDelegate<System.Action>>.Unregister("LauncherStart", launcherLock);
            };
        }

        // Ждём
        waitingState.onEnter += delegate 
        {
            // Shooting and the secondary weapon stay disabled for the whole waiting state; onExit
            // re-enables both.
            Evt.Dispatch("DisableShooting");
            Evt.Dispatch("LockSecondary");
            Evt.Dispatch("showHud");

            // The CameraController is looked up on the playerHealth object; if there is none, the
            // vertical offset step is skipped.
            CameraController cameraController = PlayerManager.instance.playerHealth.GetComponent<CameraController>();
            if (cameraController != null)
            {
                cameraController.SetVerticalOffset(45.0f);
            }

            playerWeapon = PlayerManager.instance.CameraControllerOwner.GetComponent<PlayerWeapon>();
            // Forces primary slot 1 and switches to it over 0.5 seconds. The dispatch below then
            // announces desertEagleItem by its key.
            playerWeapon.primaryWeaponIndex = 1;
            playerWeapon.Switch(string.Empty, secondary: false, customTime: 0.5f);

            ScoreManager.Instance.DesertEagleUsed();

            Evt<string>.Dispatch("switchToPrimary", desertEagleItem.itemKey);

            DDebug.Log("WAITING ON ENTER");
        };
        waitingState.onExit += delegate
        {
            Evt.Dispatch("EnableShooting");
            Evt.Dispatch("UnlockSecondary");
            DDebug.Log("WAITING ON EXIT");
        };

        // Задействуем правую кнопку
        lookUpState.onEnter += delegate 
        {
            Evt.Dispatch("LockSecondary");
            Evt.Dispatch("enableNotificationLookUp");
            DDebug.Log("LOOK UP ON ENTER");
            
            CameraController cameraController = PlayerManager.instance.playerHealth.GetComponent<CameraController>();
            if (cameraController != null)
            {
                // Paired with FinishMonitorLooksUp in onExit; both calls are skipped when the
                // player has no CameraController.
                cameraController.MonitorLooksUp();
            }
        };

        lookUpState.onExit += delegate 
        {
            Evt.Dispatch("UnlockSecondary");
            Evt.Dispatch("disableNotificationLookUp");
            
            CameraController cameraController = PlayerManager.instance.playerHealth.GetComponent<CameraController>();
            if (cameraController != null)
            {
                cameraController.FinishMonitorLooksUp();
            }
        };

        // Перезаряжаем оружие
        reloadFireState.onEnter += delegate 
        {
            Evt.Dispatch("enableNotificationReloadFire");
            Evt.Dispatch("LockSecondary");

			// Find all enemies and setup shoot notification
			GameObject[] availTargets = GameObject.FindGameObjectsWithTag("Enemy");

			// Marks every alive tagged enemy, whereas killOneState stops at the first one it
			// finds.
			foreach (GameObject target in availTargets)
			{
                Enemy en = target.GetComponent<Enemy>();

				// Tagged objects with no Enemy component, or with an enemy that is no longer
				// alive, are skipped.
				if (en != null &&
				    en.alive)
					{
                        DDebug.Log("SELECTING ENEMY");
                    ShootNotificationCustomValues customValues = target.GetComponentOnSelfOrInChilds<ShootNotificationCustomValues>();

                        if (customValues != null)
                        {
                            customValues.enabled = true;
                        }
                        else
                        {
                            DDebug.LogError("No custom values component!");
                        }
                    }
            }
        };

        reloadFireState.onExit += delegate 
        {
            Evt.Dispatch("disableNotificationReloadFire");
            Evt.Dispatch("UnlockSecondary");
        };

        // Wait      
        waitState.onEnter += delegate
        {
            // The kill-enemy hint is hidden after 2 seconds. onExit dispatches the same hide, so
            // leaving the state within those 2 seconds also hides it.
            Evt.Dispatch("enableNotificationKillEnemy");
            UnityHelpers.Delayed.Call(2.0f, () =>
            {
                Evt.Dispatch("disableNotificationKillEnemy");
            }, null);
            
            Evt.Dispatch("LockSecondary");
        };
        waitState.onExit += delegate
        {
            Evt.Dispatch("disableNotificationKillEnemy");
            Evt.Dispatch("UnlockSecondary");
        };

        // Пуск бесконечных патронов
        {
            // While noLimitsState is active, each EnemyWaveInit request is answered by invoking
            // its callback at once.
            EvtDelegate<System.Action> makeNoLimit = callback => { callback(); };
            noLimitsState.onEnter += delegate
            {
                EvtBase<EvtDelegate<System.Action>>.Register("EnemyWaveInit", makeNoLimit);
                // Shooting stays disabled in this state until enemiesArrivedTransition moves on
                // and onExit enables it again.
                Evt.Dispatch("DisableShooting");
                Evt.Dispatch("LockSecondary");
            };
            noLimitsState.onExit += delegate
            {
                EvtBase<EvtDelegate<System.Action>>.Unregister("EnemyWaveInit", makeNoLimit);
                Evt.Dispatch("EnableShooting");
                Evt.Dispatch("UnlockSecondary");
            };
        }
        
        // Покажем управление заменой оружие
        switchWeaponState.onEnter += delegate 
        {
            Evt.Dispatch("enableNotificationSwipe");
            Evt.Dispatch("DisableShooting");
        };
        switchWeaponState.onExit += delegate 
        {
            Evt.Dispatch("disableNotificationSwipe");
            Evt.Dispatch("EnableShooting");
        };

        // Выбор и грохот первого врага
        killOneState.onEnter += delegate 
        {
			// Set only when an alive enemy is found. It decides which of the two delayed events is
			// raised.
			bool controlShown = false;
			// Find all enemies and setup shoot notification
			GameObject[] availTargets = GameObject.FindGameObjectsWithTag("Enemy");
			
			foreach (GameObject target in availTargets)
			{
				Enemy en = target.GetComponent<Enemy>();
				
				if (en != null &&
				    en.alive)
				{
					DDebug.Log("SELECTING ENEMY");
                    ShootNotificationCustomValues customValues = target.GetComponentOnSelfOrInChilds<ShootNotificationCustomValues>();

                    if (customValues != null)
                    {
                        customValues.enabled = true;
                    }
                    else
                    {
                        DDebug.LogError("No custom values component!");
                    }

                    Debug.Log("selecting");
                    // The event is raised after 0.1 s rather than inside onEnter, so it arrives
                    // after this entry has finished. enemySelected then drives
                    // selectEnemyTransition to enemiesGoneState.
                    UnityHelpers.Delayed.Call(0.1f, () =>
                    {
                        Evt.Dispatch("enemySelected");
                    }, null);
                        controlShown = true;
					// Only one enemy is marked per entry. The kill transition out of
					// enemiesGoneState returns here to mark the next alive enemy.
					break;
				}
			}


			// With no alive enemy left, allEnemiesKilled is raised after 0.1 s, which drives
			// allKilledTransition to waitForDropsState.
			if(!controlShown) //Value was not set
			{
				Debug.Log("all killed");
				UnityHelpers.Delayed.Call(0.1f, () =>
				             {
					Evt.Dispatch("allEnemiesKilled");
				}, null);
			}
        };
        killOneState.onExit += delegate 
        {
        };

        // Враг выбран, ждём его убийства
        enemiesGoneState.onEnter += delegate
        {
            DDebug.Log("KILL ONE ON ENTER");
        };
        enemiesGoneState.onExit += delegate
        {
            DDebug.Log("KILL ONE ON EXIT");
        };

        //Старт прицельной стрельбы
        aimShotState.onEnter += delegate 
        {
            Evt.Dispatch("enableNotificationAimAndShoot");
            Evt.Dispatch("LockSecondary");
            DDebug.Log("AIM SHOT ON ENTER");
        };
        aimShotState.onExit += delegate 
        {
            Evt.Dispatch("disableNotificationAimAndShoot");
            Evt.Dispatch("UnlockSecondary");
            DDebug.Log("AIM SHOT ON EXIT");
        };

        //Ожидание выпадения ниндзя
        waitForDropsState.onEnter += delegate
        {
            // Shooting stays disabled until a DieHardItem drop moves the machine on to
            // collectDropsState.
            Evt.Dispatch("DisableShooting");
        };
        waitForDropsState.onExit += delegate
        {
            Evt.Dispatch("EnableShooting");
        };

        //Ожидание подбора дропа
        collectDropsState.onEnter += delegate
        {
            Evt.Dispatch("EnableWaitForDrops");
            Evt.Dispatch("enableNotificationDrops");
        };
        collectDropsState.onExit += delegate
        {
            Evt.Dispatch("DisableWaitForDrops");
            Evt.Dispatch("disableNotificationDrops");
        };

        // Подбор
        finishedState.onEnter += delegate
        {
            // The flag is written and saved before the teardown. The machine is then exited and
            // dropped from inside this state's own onEnter.
            Evt.Dispatch("enableNotificationGoodLuck");

            ObscuredPrefs.SetInt("tutorialPassed", 1);
            ObscuredPrefs.Save();
            machine.Exit();
            machine = null;
            // Destroy is deferred to the end of the frame, so the module, powerup and weapon calls
            // below still run in this call.
            Destroy(gameObject);
            // After 2.5 s, hides the good-luck hint and enables the missions bar, the same
            // dispatch Start makes when the tutorial is skipped.
            UnityHelpers.Delayed.Call(2.5f, delegate
            {
                Evt.Dispatch("disableNotificationGoodLuck");
                Evt.Dispatch("EnableMissionsBar");
            }, null);

            ModuleManager.instance.DecreaseCurrentModuleIndexAfterTutorial();
            EquipmentManager.Instance.ActivateAfterTutorialPowerups();

            EquipmentManager.Instance.SetDefaultWeapon();
        };

        // Переход из стадии ожидания ко включению подсказки
        Transition initializationTransition = new Transition(
            initializedState, waitingState,
            null,
            null //Что-то после действия
            );

        //Добавление событий перехода из состояния
        {
            // HidePrepareToPlay moves the machine from initializedState to waitingState; Perform
            // itself is registered as the handler.
            initializationTransition.onEnter += delegate
            {
                EvtBase<EvtDelegate>.Register("HidePrepareToPlay", initializationTransition.Perform);
            };
            initializationTransition.onExit += delegate
            {
                EvtBase<EvtDelegate>.Unregister("HidePrepareToPlay", initializationTransition.Perform);
            };
        }

        //Переход из ожидания к перезарядке
        Transition waitingTransition = new Transition(
            waitingState, reloadFireState,
            null,
            null //Что-то после действия
            );

        //Добавление событий перехода из состояния
        {
            waitingTransition.onEnter += delegate
            {
                // The first TutorialEnemyOnScene moves waitingState to reloadFireState.
                // enemiesArrivedTransition later counts the same event in noLimitsState.
                EvtBase<EvtDelegate>.Register("TutorialEnemyOnScene", waitingTransition.Perform);
            };

            waitingTransition.onExit += delegate
            {
                EvtBase<EvtDelegate>.Unregister("TutorialEnemyOnScene", waitingTransition.Perform);
            };
        }

        //Переход от перезарядки к ожиданию
        {
            // Moves reloadFireState to waitState when NotificationReloadFireClicked is raised.
            Transition lookUpTransition = new Transition(
                reloadFireState, waitState,
                null,
                null //Что-то после действия
                );

            //Добавление событий перехода из состояния
            {
                lookUpTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate>.Register("NotificationReloadFireClicked", lookUpTransition.Perform);
                };
                lookUpTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate>.Unregister("NotificationReloadFireClicked", lookUpTransition.Perform);
                };
            }
        }

        //Время ожидания кончилось, возвращаемся к перезарядке
        {
            Transition lastTransition = new Transition(
                waitState, reloadFireState,
                null,
                null
                );
            // The waitState and reloadFireState pair loops: after 3 s in waitState without a kill,
            // control returns to reloadFireState. This sequence is built once and restarted on
            // each entry, and aborting it on exit stops the pending return if a kill leaves
            // waitState first.
            UnityHelpers.Action timeIsUp = new UnityHelpers.Sequence(
                new UnityHelpers.DelayTime(3f),
                new UnityHelpers.Call(lastTransition.Perform));

            //Добавление событий перехода из состояния
            {
                lastTransition.onEnter += delegate
                {
                    timeIsUp.Start(null);
                };

                lastTransition.onExit += delegate
                {
                    timeIsUp.Abort();
                };
            }
        }

        //Убить первого врага, если он в этом состоянии
        {
            // A hostile kill during waitState moves on to noLimitsState.
            Transition killOneTransition = new Transition(
                waitState, noLimitsState,
                null,
                null //Что-то после действия
                );


            //Обработка событий
            
            //Добавление событий перехода из состояния
            {
                // A null enemy or a hostage is ignored, so only killing a non-hostage enemy
                // advances.
                EvtDelegate<WeaponItem, Enemy, bool, bool> handleKillEvent = delegate(WeaponItem data, Enemy enemy, bool headshot, bool barrel)
                {
                    if(enemy != null &&
                       enemy.isHostage == false)
                       killOneTransition.Perform();
                };

                killOneTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", handleKillEvent);
                };
                killOneTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", handleKillEvent);
                };
            }
        }
        //Убийство врага во время перезарядки
        {
            // A hostile kill during reloadFireState also moves on to noLimitsState, skipping
            // waitState.
            Transition switchToPistolTransition = new Transition(
                reloadFireState, noLimitsState,
                null,
                null //Что-то после действия
                );


            //Обработка событий

            //Добавление событий перехода из состояния
            {
                EvtDelegate<WeaponItem, Enemy, bool, bool> handleKillEvent = delegate(WeaponItem data, Enemy enemy, bool headshot, bool barrel)
                {
                    if (enemy != null &&
                       enemy.isHostage == false)
                        switchToPistolTransition.Perform();
                };

                switchToPistolTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", handleKillEvent);
                };
                switchToPistolTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", handleKillEvent);
                };
            }
        }

        //Отслеживаем первых двух врагов и переходим к выбору врага
        int amount = 0;        
        // amount is captured by incrementEnemies and is never reset within one machine; a rebuilt
        // machine gets a fresh counter starting at 0.
        Transition enemiesArrivedTransition = new Transition(
            noLimitsState, killOneState, 
            null, //Условие перехода
            null
            );

        //Добавление событий перехода из состояния
        {
            EvtDelegate incrementEnemies = delegate
            {
                // Pre-increment: the first TutorialEnemyOnScene makes amount 1, and the second
                // makes it 2 and moves noLimitsState to killOneState.
                if (++amount >= 2)
                {
                    enemiesArrivedTransition.Perform();
                }
            };

            enemiesArrivedTransition.onEnter += delegate
            {
                EvtBase<EvtDelegate>.Register("TutorialEnemyOnScene", incrementEnemies);
            };
            enemiesArrivedTransition.onExit += delegate
            {
                EvtBase<EvtDelegate>.Unregister("TutorialEnemyOnScene", incrementEnemies);
            };
        }

        //Смена оружия
        {
            // Moves switchWeaponState to killOneState on switchToSecondary; the weapon string is
            // ignored.
            Transition switchWeaponTransition = new Transition(
                switchWeaponState, killOneState, 
                null, //Условие перехода
                null 
                );
            

            //Добавление событий перехода из состояния
            {
                EvtDelegate<string> switchToSecondary = delegate(string weapon)
                {
                    switchWeaponTransition.Perform();
                };

                switchWeaponTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<string>>.Register("switchToSecondary", switchToSecondary);
                };
                switchWeaponTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate<string>>.Unregister("switchToSecondary", switchToSecondary);
                };
            }
        }


        // Враг выбран
        {
            // Consumes the delayed enemySelected event raised by killOneState's onEnter.
            Transition selectEnemyTransition = new Transition(
                killOneState, enemiesGoneState, 
                null, //Условие перехода
                null 
                );
            

            //Добавление событий перехода из состояния
            {
                selectEnemyTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate>.Register("enemySelected", selectEnemyTransition.Perform);
                };
                selectEnemyTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate>.Unregister("enemySelected", selectEnemyTransition.Perform);
                };
            }
        }

        // Все враги убиты
        {
            // Consumes the delayed allEnemiesKilled event raised when killOneState finds no alive
            // enemy.
            Transition allKilledTransition = new Transition(
                killOneState, waitForDropsState, 
                null, //Условие перехода
                null 
                );

            //Добавление события утраты всех врагов
            {
                allKilledTransition.onEnter += delegate
                {
                    EvtBase<EvtDelegate>.Register("allEnemiesKilled", allKilledTransition.Perform);
                };
                allKilledTransition.onExit += delegate
                {
                    EvtBase<EvtDelegate>.Unregister("allEnemiesKilled", allKilledTransition.Perform);
                };
            }
        }

        //Переход с состояния EnemiesGone(убивание одного врага) через обработку основного состояния
        {
            // A hostile kill while waiting in enemiesGoneState re-enters killOneState, which
            // selects the next alive enemy or reports that all are killed.
            Transition transition = new Transition(
                enemiesGoneState,
                killOneState, 
                null, //Условие перехода
                null 
                );

            //Добавление событий перехода из состояния
            {
                EvtDelegate<WeaponItem, Enemy, bool, bool> handleKillEvent = delegate(WeaponItem data, Enemy enemy, bool headshot, bool barrel)
                {
                    if (enemy != null && enemy.isHostage == false)
                        transition.Perform();
                };

                transition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", handleKillEvent);

                };
                transition.onExit += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", handleKillEvent);
                };
            }
        }

        //Подбор 4-ей подсказки
        {
            Transition transition = new Transition(
                enemiesGoneState,
                aimShotState,
                null, //Условие перехода
                null
                );

            // Rebuilt on every entry. The null check in onExit covers an exit that happens before
            // any entry.
            UnityHelpers.Action timeIsUp = null;

            //Добавление событий перехода из состояния
            {
                transition.onEnter += delegate
                {
                    // If no kill happens within 6 s, enemiesGoneState moves on to aimShotState.
                    timeIsUp = new UnityHelpers.Sequence(
                        new UnityHelpers.DelayTime(6),
                        new UnityHelpers.Call(transition.Perform)
                        );
                    timeIsUp.Start(null);
                };
                transition.onExit += delegate
                {
                    if (timeIsUp != null)
                    {
                        timeIsUp.Abort();
                    }
                };
            }

            
        }
        {
            // aimShotState returns to killOneState either when the aim-and-shoot hint is clicked
            // or on a hostile kill. Each trigger has its own onEnter and onExit pair on the same
            // transition.
            Transition transition = new Transition(
                aimShotState, killOneState,
                null, //Условие перехода
                null
                );
            

            //Добавление событий перехода из состояния
            {
                transition.onEnter += delegate
                {
                    EvtBase<EvtDelegate>.Register("NotificationAimAndShootClicked", transition.Perform);
                };
                transition.onExit += delegate
                {
                    EvtBase<EvtDelegate>.Unregister("NotificationAimAndShootClicked", transition.Perform);
                };
            }

            //Добавление событий перехода из состояния
            {
                EvtDelegate<WeaponItem, Enemy, bool, bool> handleKillEvent = delegate(WeaponItem data, Enemy enemy, bool headshot, bool barrel)
                {
                    if (enemy != null && enemy.isHostage == false)
                        transition.Perform();
                };

                transition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", handleKillEvent);

                };
                transition.onExit += delegate
                {
                    EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", handleKillEvent);
                };
            }
        }

        {
            Transition transition = new Transition(
                waitForDropsState, collectDropsState,
                null, //Условие перехода
                null
            );

            //Добавление событий перехода из состояния
            {
                // Only a drop whose item is a DieHardItem advances; any other drop is ignored.
                EvtDelegate<DroppedItem> itemDropped = item =>
                {
                    if (item.item is DieHardItem)
                    {
                        transition.Perform();
                    }
                };

                transition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<DroppedItem>>.Register("itemDropped", itemDropped);
                };
                transition.onExit += delegate
                {
                    EvtBase<EvtDelegate<DroppedItem>>.Unregister("itemDropped", itemDropped);
                };
            }
        }

        {
            Transition transition = new Transition(
                collectDropsState, finishedState,
                null, //Условие перехода
                null
            );

            //Добавление событий перехода из состояния
            {
                // Any TaskCollectEvent finishes the tutorial, whatever item key it carries.
                EvtDelegate<string> collect = itemKey =>
                {
                    transition.Perform();
                };

                transition.onEnter += delegate
                {
                    EvtBase<EvtDelegate<string>>.Register("TaskCollectEvent", collect);
                };
                transition.onExit += delegate
                {
                    EvtBase<EvtDelegate<string>>.Unregister("TaskCollectEvent", collect);
                };
            }
        }

        // The machine is entered only after every state and transition has been wired.
        machine.Enter();
    }
}
