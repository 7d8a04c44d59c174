/*
 * Builds, in code, the object trees that the game's paper props, menu screens and second screen
 * expect. Each public builder passes a factory to Prefab under a name, and that factory fills the
 * component's fields with child objects made through Add and Child. Small helpers make the
 * recurring parts: plain and typed texts, labelled buttons and two-line mission titles. Others lay
 * those parts out: Paper and Line place pages and dossier lines, and Board arranges a screen's
 * button grid and then calls Init. Objects made with a null parent stand on their own and go into
 * the fields named as prefabs. Some builds depend on others: every result page reads the binder's
 * leaderboard page, and the title screen gets its dossier from Dossier.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Missions;
using TMPro;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The paper props the player reads and picks from: the bomb binder with its contents, detail
    /// and result pages, the dossier menu, the freeplay case and the tournament whiteboard.
    /// </summary>
    public static class MenuPrefabs
    {
        /// <summary>
        /// Makes a TextMeshPro on a new object named under the parent. Nearly every label and value
        /// in this class comes from here.
        /// </summary>
        internal static TextMeshPro Text(GameObject parent, string name, string text = null)
        {
            TextMeshPro shown = Add<TextMeshPro>(parent, name);
            // A null text leaves the component's own starting text alone, so value fields can be
            // made blank here and filled in later. For example, Text(page, "Time") sets nothing,
            // while Text(button, "Label", "Start") shows "Start".
            if (text != null)
            {
                shown.text = text;
            }
            return shown;
        }

        internal static TypewrittenText Typed(GameObject parent, string name, string text = null)
        {
            TextMeshPro shown = Text(parent, name, text);
            // The TypewrittenText goes on the same object as the TextMeshPro, so callers get back
            // the typewriter component and not the text itself.
            return shown.gameObject.AddComponent<TypewrittenText>();
        }

        /// <summary>
        /// A selectable with its label under it.
        /// </summary>
        internal static Selectable Button(GameObject parent, string name, string label)
        {
            // The label is the only TextMeshPro under the button, and the button's own object has
            // none. That is why GetComponentInChildren<TextMeshPro>, used by the leaderboard and
            // learn-more pages, finds this label.
            Selectable button = Add<Selectable>(parent, name);
            Text(button.gameObject, "Label", label);
            // Area gets no size here. Board and the freeplay case later read a BoxCollider from
            // each button's SelectableArea and resize it.
            Area(button);
            return button;
        }

        internal static MissionIdentifierText Identifier(GameObject parent)
        {
            // One identifier holds two separate texts, a single-line one and a double-line one,
            // each on its own child, which detail and result pages use as their mission title.
            MissionIdentifierText identifier = Add<MissionIdentifierText>(parent, "MissionName");
            identifier.SingleLine = Text(identifier.gameObject, "SingleLine");
            identifier.DoubleLine = Text(identifier.gameObject, "DoubleLine");
            return identifier;
        }

        private static T Prop<T>(string name) where T : Component
        {
            // The root is a bare object, so Holdable and the component T are the only things added
            // to it here. BombBinder and FreeplayDevice later read a Selectable from this root
            // without adding one themselves.
            GameObject root = new GameObject(name);
            // As big as a binder lying on the desk.
            Holdable(root, new Vector3(0.25f, 0.05f, 0.3f));
            // T is added last, after the holdable setup, and the component is returned instead of
            // the object so callers can fill its fields at once.
            return root.AddComponent<T>();
        }

        public static BombBinder BombBinder()
        {
            return Prefab("BombBinder", () =>
            {
                // Every page below is a child of the binder's root, and each one keeps its own
                // link back to the binder.
                BombBinder binder = Prop<BombBinder>("BombBinder");
                binder.gameObject.AddComponent<Animator>();
                // A result page's buttons sit side by side: continue, retry.
                binder.GetComponent<Selectable>().ChildRowLength = 2;
                GameObject root = binder.gameObject;

                // The contents page manager and the binder point at each other, so each can reach
                // the other once the prefab is built.
                MissionTableOfContentsPageManager contents = Add<MissionTableOfContentsPageManager>(root, "TableOfContents");
                Paper(contents.gameObject);
                contents.BombBinder = binder;
                binder.MissionTableOfContentsPageManager = contents;
                // The contents page is built with a null parent, so it stands apart from the
                // binder and is only handed over as the manager's page prefab.
                contents.MissionListPagePrefab = ContentsPage();

                // The assignment stores the page in the binder's field and in a local at once, so
                // the mission-only texts below can hang off the same object.
                MissionDetailPage detail = binder.MissionDetailPage = Detail<MissionDetailPage>(root, "MissionDetailPage", binder);
                detail.TextTime = Text(detail.gameObject, "Time");
                detail.TextModuleCount = Text(detail.gameObject, "ModuleCount");
                detail.TextStrikes = Text(detail.gameObject, "Strikes");
                detail.TextBestTime = Text(detail.gameObject, "BestTime");
                detail.DefusedStamp = Child(detail.gameObject, "DefusedStamp");
                binder.TutorialDetailPage = Detail<TutorialDetailPage>(root, "TutorialDetailPage", binder);
                // The tutorial page has a photo renderer where the mission page has its time,
                // module, strike and stamp fields.
                binder.TutorialDetailPage.Photo = Add<MeshRenderer>(binder.TutorialDetailPage.gameObject, "Photo").gameObject;

                // The leaderboard must exist before any result page is made, because Result copies
                // owner.LeaderboardPage into each one. If this line moved below them, they would
                // all copy a null.
                binder.LeaderboardPage = Leaderboard(root);
                ResultDefusedPage defused = binder.ResultDefusedPage = Result<ResultDefusedPage>(root, "ResultDefusedPage", binder);
                // RemainingTime and CauseOfExplosion write the pages' two fields through out
                // parameters, so one helper call fills a title and a value in a single step. Both
                // fields of each pair are typewritten texts.
                RemainingTime(defused.gameObject, out defused.RemainingTimeTitle, out defused.RemainingTime);
                // Only the mission defused page gets the new-best-time line. Its text is given
                // here, while the time itself stays blank.
                defused.NewBestTime = Typed(defused.gameObject, "NewBestTime", "* New best time");
                // The exploded pages also carry a cause of explosion. The freeplay defused page
                // gets only the remaining time.
                ResultExplodedPage exploded = binder.ResultExplodedPage = Result<ResultExplodedPage>(root, "ResultExplodedPage", binder);
                RemainingTime(exploded.gameObject, out exploded.RemainingTimeTitle, out exploded.RemainingTime);
                CauseOfExplosion(exploded.gameObject, out exploded.CauseOfExplosionTitle, out exploded.CauseOfExplosion);
                ResultFreeplayDefusedPage freeplayDefused = binder.ResultFreeplayDefusedPage = Result<ResultFreeplayDefusedPage>(root, "ResultFreeplayDefusedPage", binder);
                RemainingTime(freeplayDefused.gameObject, out freeplayDefused.RemainingTimeTitle, out freeplayDefused.RemainingTime);
                ResultFreeplayExplodedPage freeplayExploded = binder.ResultFreeplayExplodedPage = Result<ResultFreeplayExplodedPage>(root, "ResultFreeplayExplodedPage", binder);
                RemainingTime(freeplayExploded.gameObject, out freeplayExploded.RemainingTimeTitle, out freeplayExploded.RemainingTime);
                CauseOfExplosion(freeplayExploded.gameObject, out freeplayExploded.CauseOfExplosionTitle, out freeplayExploded.CauseOfExplosion);
                // The tournament page has both the time and the cause pair, and it also has a
                // defused stamp, so it joins the mission pages in the loop below.
                ResultTournamentPage tournament = binder.ResultTournamentPage = Result<ResultTournamentPage>(root, "ResultTournamentPage", binder);
                RemainingTime(tournament.gameObject, out tournament.RemainingTimeTitle, out tournament.RemainingTime);
                CauseOfExplosion(tournament.gameObject, out tournament.CauseOfExplosionTitle, out tournament.CauseOfExplosion);
                tournament.DefusedStamp = Child(tournament.gameObject, "DefusedStamp");
                // The two freeplay result pages share a base type, so one loop gives both the same
                // four settings texts. Each text is named under its own page, so the repeated
                // names do not clash.
                foreach (ResultFreeplayPage page in new ResultFreeplayPage[] { freeplayDefused, freeplayExploded })
                {
                    page.FreeplayTime = Text(page.gameObject, "Time");
                    page.FreeplayModules = Text(page.gameObject, "Modules");
                    page.FreeplayNeedy = Text(page.gameObject, "Needy");
                    page.FreeplayHardcore = Text(page.gameObject, "Hardcore");
                }
                // The mission defused, mission exploded and tournament pages share the mission
                // result base type, and each gets the initial time, module count and strike count
                // texts.
                foreach (ResultMissionPage page in new ResultMissionPage[] { defused, exploded, tournament })
                {
                    page.InitialTime = Text(page.gameObject, "InitialTime");
                    page.NumModules = Text(page.gameObject, "NumModules");
                    page.NumStrikes = Text(page.gameObject, "NumStrikes");
                }
                binder.BackPage = Child(root, "BackPage");
                // The front cover occluder is a CrosshairOccluder made directly under the binder's
                // root.
                binder.FrontCoverOccluder = Add<CrosshairOccluder>(root, "FrontCoverOccluder");
                return binder;
            });
        }

        private static T Detail<T>(GameObject binder, string name, BombBinder owner) where T : DetailPage
        {
            // Detail pages are selectable themselves, and the Back and Start buttons are their
            // children in one row.
            T page = Add<T>(binder, name);
            page.gameObject.AddComponent<Selectable>();
            page.BombBinder = owner;
            page.TextTitle = Identifier(page.gameObject);
            page.TextDescription = Text(page.gameObject, "Description");
            page.StartButton = Button(page.gameObject, "StartButton", "Start");
            page.BackButton = Button(page.gameObject, "BackButton", "Back");
            // Buttons are passed to Paper as Back, then Start, so Back lands on the left at x = -3
            // and Start on the right at x = 3. This is the same order as the Children array below.
            Paper(page.gameObject, page.BackButton, page.StartButton);
            Selectable selectable = page.GetComponent<Selectable>();
            selectable.Children = new Selectable[] { page.BackButton, page.StartButton };
            selectable.ChildRowLength = 2;
            // Index 1 of the children is the Start button, so a freshly opened detail page starts
            // out on Start and not on Back.
            selectable.DefaultSelectableIndex = 1;
            return page;
        }

        /// <summary>
        /// A page of the binder in units of two centimetres (the contents' rows are one unit high),
        /// lying on the binder's face (its y) with its top away from the reader, and its buttons in
        /// a row at the foot.
        /// </summary>
        private static void Paper(GameObject page, params Selectable[] buttons)
        {
            // One local unit becomes 0.02 m, so the -9.5 foot row sits 19 cm below the page
            // origin. Every other number given in page units shrinks the same way.
            page.transform.localScale = Vector3.one * 0.02f;
            // Paper sets only scale and rotation, not position. The leaderboard sets its own
            // offset afterwards.
            page.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            for (int i = 0; i < buttons.Length; i++)
            {
                // Slot x is 3·(2i − 1), which gives -3, 3, 9 … units. For a result page that puts
                // Continue at -3 (-6 cm), Retry at 3 (6 cm) and Restart Demo at 9 (18 cm).
                buttons[i].transform.localPosition = new Vector3(3f * (2 * i - 1), -9.5f, 0f);
            }
        }

        private static T Result<T>(GameObject binder, string name, BombBinder owner) where T : ResultPage
        {
            // Result pages get a Selectable and buttons here, but no child list or row length.
            // Those come from elsewhere, such as the binder's two-wide row.
            T page = Add<T>(binder, name);
            page.gameObject.AddComponent<Selectable>();
            page.BombBinder = owner;
            page.ContinueButton = Button(page.gameObject, "ContinueButton", "Continue");
            page.RetryButton = Button(page.gameObject, "RetryButton", "Retry");
            page.RestartDemoButton = Button(page.gameObject, "RestartDemoButton", "Restart Demo");
            // The three buttons take Paper's slots 0, 1 and 2 in the order given, so Restart Demo
            // is the rightmost.
            Paper(page.gameObject, page.ContinueButton, page.RetryButton, page.RestartDemoButton);
            page.MissionName = Identifier(page.gameObject);
            page.Stamp = Child(page.gameObject, "Stamp");
            // This copies whatever the binder holds at call time. It is not a live link.
            page.Leaderboard = owner.LeaderboardPage;
            return page;
        }

        private static void RemainingTime(GameObject page, out TypewrittenText title, out TypewrittenText time)
        {
            // The title has fixed text, while the time value starts blank for the page to fill in.
            title = Typed(page, "RemainingTimeTitle", "Time Remaining");
            time = Typed(page, "RemainingTime");
        }

        private static void CauseOfExplosion(GameObject page, out TypewrittenText title, out TypewrittenText cause)
        {
            // Like RemainingTime, only the title gets a text here. The cause starts blank.
            title = Typed(page, "CauseOfExplosionTitle", "Cause of Explosion");
            cause = Typed(page, "CauseOfExplosion");
        }

        private static LeaderboardPage Leaderboard(GameObject binder)
        {
            LeaderboardPage page = Add<LeaderboardPage>(binder, "LeaderboardPage");
            // Rank, name and time are single texts made directly on the page.
            page.RankText = Text(page.gameObject, "Rank");
            page.NameText = Text(page.gameObject, "Name");
            page.TimeText = Text(page.gameObject, "Time");
            page.Subtitle = Text(page.gameObject, "Subtitle");
            page.ListObjects = Child(page.gameObject, "List");
            page.ErrorObjects = Child(page.gameObject, "Error");
            // The error text sits under the Error object, so whatever shows or hides that object
            // takes the text with it.
            page.ErrorText = Text(page.ErrorObjects, "ErrorText");
            page.Button = Button(page.gameObject, "Button", "Friends");
            // This works because Button gives the button exactly one TextMeshPro, its label. That
            // label is what the page retitles.
            page.ButtonLabel = page.Button.GetComponentInChildren<TextMeshPro>();
            // The open binder's left-hand page, beside the result pages.
            Paper(page.gameObject, page.Button);
            // This is set after Paper because Paper leaves position alone. It offsets the page by
            // 0.25 m along the binder's local x, a whole binder width given the 0.25 m holdable
            // size from Prop.
            page.transform.localPosition = new Vector3(-0.25f, 0f, 0f);
            // An empty array, not null, so code that walks the highlights finds nothing to do.
            page.Highlights = new GameObject[0];
            page.AnimationRoot = Child(page.gameObject, "AnimationRoot");
            return page;
        }

        private static MissionTableOfContentsPage ContentsPage()
        {
            // The contents page is made with no parent. The manager receives it as a prefab rather
            // than as a child of the binder.
            MissionTableOfContentsPage page = Add<MissionTableOfContentsPage>(null, "ContentsPage");
            page.gameObject.AddComponent<Selectable>();
            page.EntryParent = Child(page.gameObject, "Entries");
            // Rows are one unit high: eight rows to a page.
            page.BottomMargin = -8.5f;
            page.ContinuedText = Child(page.gameObject, "Continued");
            page.NextButton = Button(page.gameObject, "NextButton", "Next").gameObject;
            // Next at +3 and Previous at -3 match the first two Paper slots, mirrored: Previous on
            // the left, Next on the right, both on the -9.5 foot row.
            page.NextButton.transform.localPosition = new Vector3(3f, -9.5f, 0f);
            page.PreviousButton = Button(page.gameObject, "PreviousButton", "Previous").gameObject;
            page.PreviousButton.transform.localPosition = new Vector3(-3f, -9.5f, 0f);

            MissionTableOfContentsHeaderEntry header = Add<MissionTableOfContentsHeaderEntry>(null, "HeaderEntry");
            header.HeaderText = Text(header.gameObject, "Header");
            // The header and entry both declare a base height of one unit, which is the row height
            // the bottom margin's count of rows assumes.
            header.BaseHeight = 1f;
            page.HeaderEntryPrefab = header;

            MissionTableOfContentsMissionEntry entry = Add<MissionTableOfContentsMissionEntry>(null, "MissionEntry");
            // The entry's pointer box is 10 units wide and 0.9 high, a tenth short of its base
            // height of 1, and 0.1 deep.
            Area(entry.gameObject.AddComponent<Selectable>(), new Vector3(10f, 0.9f, 0.1f));
            entry.EntryText = Text(entry.gameObject, "Name");
            entry.SubsectionText = Text(entry.gameObject, "Number");
            entry.CheckStamp = Child(entry.gameObject, "CheckStamp");
            // A strip over each line of a locked entry's name, in two looks.
            entry.RedactedStrips = new RedactedStrip[2];
            // Each of the two strip objects holds its own pair of children, StripA and StripB,
            // named by index as Redacted0 and Redacted1.
            for (int i = 0; i < entry.RedactedStrips.Length; i++)
            {
                entry.RedactedStrips[i] = Add<RedactedStrip>(entry.gameObject, "Redacted" + i);
                entry.RedactedStrips[i].Strips = new GameObject[] { Child(entry.RedactedStrips[i].gameObject, "StripA"), Child(entry.RedactedStrips[i].gameObject, "StripB") };
            }
            entry.HighlightScale = Child(entry.gameObject, "Highlight").transform;
            // Three Y scales, all 1, so whichever one the entry uses leaves the highlight at its
            // full height.
            entry.HighlightYScales = new float[] { 1f, 1f, 1f };
            entry.BaseHeight = 1f;
            page.MissionEntryPrefab = entry;

            // The table-of-contents entry gets only a Selectable. It has no text or area of its
            // own here.
            MissionTableOfContentsToCEntry tocEntry = Add<MissionTableOfContentsToCEntry>(null, "ToCEntry");
            tocEntry.gameObject.AddComponent<Selectable>();
            page.ToCEntryPrefab = tocEntry;
            return page;
        }

        public static MainMenu Dossier()
        {
            return Prefab("Dossier", () =>
            {
                // Prop makes the dossier holdable like the binder. Every page below is made with a
                // null parent and kept as a prefab on the menu, not as a child.
                MainMenu menu = Prop<MainMenu>("Dossier");
                menu.TitleText = Typed(menu.gameObject, "Title");
                menu.Cover = Child(menu.gameObject, "Cover");
                menu.EntryAnchor = Child(menu.gameObject, "EntryAnchor").transform;
                // The entries lie on the dossier's face (its y), stacked from its top (its z).
                menu.EntryAnchor.localRotation = Quaternion.Euler(90f, 0f, 0f);
                menu.FrontPageOccluder = Add<CrosshairOccluder>(menu.gameObject, "FrontPageOccluder");

                // The plain entry is built with a null label, which leaves the text's own starting
                // content.
                menu.MenuEntryPrefab = Entry(null, "MenuEntry", null).gameObject;
                menu.MenuEntryPlusMinusPrefab = PlusMinus(null, "MenuEntryPlusMinus").gameObject;

                menu.SetupMenuPagePrefab = Add<SetupMenuPage>(null, "SetupMenuPage");
                menu.GameplayMenuPagePrefab = Add<GameplayMenuPage>(null, "GameplayMenuPage");
                menu.OptionsMenuPagePrefab = Add<OptionsMenuPage>(null, "OptionsMenuPage");
                menu.DemoMenuPagePrefab = Add<DemoMenuPage>(null, "DemoMenuPage");
                CreditsMenuPage credits = Add<CreditsMenuPage>(null, "CreditsMenuPage");
                credits.BackEntry = Entry(credits.gameObject, "Back", "Back");
                credits.ToggleEntry = Entry(credits.gameObject, "Toggle", "Licenses");
                // Back and Licenses share row 0 at x -0.06 and 0.06. The scroller takes row 1, the
                // next row, 2.5 cm lower.
                Line(credits.BackEntry, 0, -0.06f);
                Line(credits.ToggleEntry, 0, 0.06f);
                credits.TextScroller = Add<TextScroller>(credits.gameObject, "Scroller");
                Line(credits.TextScroller, 1);
                credits.CreditsText = Text(credits.TextScroller.gameObject, "Credits", "Credits");
                credits.LicenseText = Text(credits.TextScroller.gameObject, "Licenses", "Licenses");
                // The scroller starts on the credits text. The licenses text exists alongside it
                // as the other text the scroller can show.
                credits.TextScroller.Text = credits.CreditsText;
                menu.CreditsMenuPagePrefab = credits;

                SoundMenuPage sound = Add<SoundMenuPage>(null, "SoundMenuPage");
                // Each volume row is minus, value, plus. The Line calls below put these at x
                // -0.06, 0 and 0.06.
                sound.MusicEntryLeft = Entry(sound.gameObject, "MusicDown", "-");
                sound.MusicValue = Text(sound.gameObject, "MusicValue");
                sound.MusicEntryRight = Entry(sound.gameObject, "MusicUp", "+");
                sound.SfxEntryLeft = Entry(sound.gameObject, "SfxDown", "-");
                sound.SfxValue = Text(sound.gameObject, "SfxValue");
                sound.SfxEntryRight = Entry(sound.gameObject, "SfxUp", "+");
                // The back entry gets only a placeholder transform, on row 2 below music and sound
                // effects.
                sound.BackEntryTransform = Child(sound.gameObject, "BackEntryPlace").transform;
                Line(sound.MusicEntryLeft, 0, -0.06f);
                Line(sound.MusicValue, 0);
                Line(sound.MusicEntryRight, 0, 0.06f);
                Line(sound.SfxEntryLeft, 1, -0.06f);
                Line(sound.SfxValue, 1);
                // Worked: row 1 at x 0.06 places the effects plus entry at (0.06, 0, -0.0375).
                Line(sound.SfxEntryRight, 1, 0.06f);
                Line(sound.BackEntryTransform, 2);
                menu.SoundMenuPagePrefab = sound;

                menu.GraphicsMenuPagePrefab = Add<GraphicsMenuPage>(null, "GraphicsMenuPage");

                AccessibilityMenuPage accessibility = Add<AccessibilityMenuPage>(null, "AccessibilityMenuPage");
                // The loop fills the array the component already holds and creates none. Its
                // length decides how many veto lines there are, one per row starting at row 0.
                for (int i = 0; i < accessibility.Vetos.Length; i++)
                {
                    accessibility.Vetos[i] = PlusMinus(accessibility.gameObject, "Veto" + i);
                    Line(accessibility.Vetos[i], i);
                }
                accessibility.BackEntryTransform = Child(accessibility.gameObject, "BackEntryPlace").transform;
                // The back place takes the row right after the last veto. With four vetos, for
                // example, it is row 4, at z -0.1125.
                Line(accessibility.BackEntryTransform, accessibility.Vetos.Length);
                menu.AccessibilityMenuPagePrefab = accessibility;
                return menu;
            });
        }

        private static MenuEntry Entry(GameObject parent, string name, string label)
        {
            MenuEntry entry = Add<MenuEntry>(parent, name);
            // Entry text is a child named Text, with the given label. It is null for the plain
            // prefab entry.
            entry.EntryText = Text(entry.gameObject, "Text", label);
            // A line of the dossier's menu: the pages stack them 2.5 cm apart.
            Area(entry, new Vector3(0.1f, 0.02f, 0.005f));
            return entry;
        }

        /// <summary>
        /// A line a dossier page places itself: on the dossier's face as the entry anchor lays the
        /// others, the given row down from its top (2.5 cm a row), across by x.
        /// </summary>
        private static void Line(Component line, int row, float x = 0f)
        {
            // This is the same 90° turn about x that the dossier's entry anchor gets, so lines
            // placed here lie the same way as the anchored entries.
            line.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            // z is -0.025·(row + 0.5), so each line sits at the middle of its row. Row 0 is at
            // -0.0125 and row 2 at -0.0625, 2.5 cm apart.
            line.transform.localPosition = new Vector3(x, 0f, -0.025f * (row + 0.5f));
        }

        private static MenuEntryPlusMinus PlusMinus(GameObject parent, string name)
        {
            MenuEntryPlusMinus plusMinus = Add<MenuEntryPlusMinus>(parent, name);
            plusMinus.MinusEntry = Entry(plusMinus.gameObject, "Minus", "-");
            plusMinus.PlusEntry = Entry(plusMinus.gameObject, "Plus", "+");
            // Minus and plus sit 6 cm either side of the centre, the same offsets the sound page
            // gives its own minus and plus entries.
            plusMinus.MinusEntry.transform.localPosition = new Vector3(-0.06f, 0f, 0f);
            plusMinus.PlusEntry.transform.localPosition = new Vector3(0.06f, 0f, 0f);
            // The label and value texts stay at the centre between the two entries, and both start
            // blank.
            plusMinus.LabelValue = Text(plusMinus.gameObject, "Label");
            plusMinus.TextValue = Text(plusMinus.gameObject, "Value");
            return plusMinus;
        }

        public static FreeplayDevice FreeplayDevice()
        {
            return Prefab("FreeplayDevice", () =>
            {
                FreeplayDevice device = Prop<FreeplayDevice>("FreeplayDevice");
                // Like the binder, the case root gets an Animator on top of what Prop gives it.
                device.gameObject.AddComponent<Animator>();
                GameObject root = device.gameObject;
                // Each number has a pair of keypad keys, and its value is shown as a text directly
                // on the case root.
                device.TimeIncrement = Key(root, "TimeIncrement", "+");
                device.TimeDecrement = Key(root, "TimeDecrement", "-");
                device.TimeText = Text(root, "Time");
                device.ModuleCountIncrement = Key(root, "ModuleCountIncrement", "+");
                device.ModuleCountDecrement = Key(root, "ModuleCountDecrement", "-");
                device.ModuleCountText = Text(root, "ModuleCount");
                // Each toggle switch gets its own Selectable and pointer area, since the child
                // list below reads a Selectable from it.
                device.NeedyToggle = Add<ToggleSwitch>(root, "NeedyToggle");
                Area(device.NeedyToggle.gameObject.AddComponent<Selectable>());
                device.NeedyText = Text(root, "Needy");
                device.HardcoreToggle = Add<ToggleSwitch>(root, "HardcoreToggle");
                Area(device.HardcoreToggle.gameObject.AddComponent<Selectable>());
                device.HardcoreText = Text(root, "Hardcore");
                device.ModsOnly = Add<ToggleSwitch>(root, "ModsOnly");
                Area(device.ModsOnly.gameObject.AddComponent<Selectable>());
                device.ModsOnlyLabel = Child(root, "ModsOnlyLabel");
                device.StartButton = Key(root, "StartButton", "Start");
                device.DifficultyIndicator = Add<DifficultyIndicator>(root, "DifficultyIndicator");
                device.DifficultyIndicator.Needle = Child(device.DifficultyIndicator.gameObject, "Needle");
                device.DifficultyIndicator.RedLED = Add<AdjustableIntensityLED>(device.DifficultyIndicator.gameObject, "RedLED");
                device.DifficultyIndicator.RedLED.LEDRenderer = device.DifficultyIndicator.RedLED.gameObject.AddComponent<MeshRenderer>();
                device.DifficultyIndicator.RedLED.LightGlow = Child(device.DifficultyIndicator.RedLED.gameObject, "Glow");
                device.Screen = Add<FreeplayScreen>(root, "Screen");
                device.Screen.ScreenText = Text(device.Screen.gameObject, "ScreenText");
                device.Screen.TimeLED = Led(device.Screen.gameObject, "TimeLED");
                device.Screen.ModuleCountLED = Led(device.Screen.gameObject, "ModuleCountLED");
                device.Screen.NeedyLED = Led(device.Screen.gameObject, "NeedyLED");
                device.Screen.HardcoreLED = Led(device.Screen.gameObject, "HardcoreLED");
                // The case starts with an empty list, so closing its lid has nothing to disable
                // unless objects are added later.
                device.ObjectsToDisableOnLidClose = new List<GameObject>();
                // Two columns: time down/up, modules down/up, the two switches, then start.
                Selectable selectable = device.GetComponent<Selectable>();
                selectable.ChildRowLength = 2;
                // Row by row, two to a row: slots 5 and 7 are null, so the needy and hardcore
                // switches stand alone on the left and Start shares the last row with mods only.
                selectable.Children = new Selectable[]
                {
                    device.TimeDecrement.GetComponent<Selectable>(), device.TimeIncrement.GetComponent<Selectable>(),
                    device.ModuleCountDecrement.GetComponent<Selectable>(), device.ModuleCountIncrement.GetComponent<Selectable>(),
                    device.NeedyToggle.GetComponent<Selectable>(), null,
                    device.HardcoreToggle.GetComponent<Selectable>(), null,
                    device.StartButton.GetComponent<Selectable>(), device.ModsOnly.GetComponent<Selectable>(),
                };
                // Init runs before the layout loop here. Board does the opposite, placing the
                // children first and then calling Init.
                selectable.Init();
                // On the case's face (its y), in the same rows from its top (its z).
                for (int i = 0; i < selectable.Children.Length; i++)
                {
                    // Null slots are skipped, so slots 5 and 7 keep no object and get no position.
                    if (selectable.Children[i] != null)
                    {
                        // x is 0.1·(i mod 2) − 0.05, so -0.05 or 0.05. z is 0.1 − 0.05·(i / 2),
                        // using integer division. For example, i = 8 (Start) lands at (-0.05,
                        // 0.03, -0.1) and i = 9 (mods only) at (0.05, 0.03, -0.1).
                        selectable.Children[i].transform.localPosition = new Vector3(0.1f * (i % 2) - 0.05f, 0.03f, 0.1f - 0.05f * (i / 2));
                        // Every key and switch gets the same 8 by 4 cm box, 2 cm tall, replacing
                        // whatever size Area gave it.
                        selectable.Children[i].SelectableArea.GetComponent<BoxCollider>().size = new Vector3(0.08f, 0.02f, 0.04f);
                    }
                }
                return device;
            });
        }

        private static KeypadButton Key(GameObject parent, string name, string label)
        {
            // The key gets a Selectable and an area of its own, so it can sit in the case's child
            // list.
            KeypadButton button = Add<KeypadButton>(parent, name);
            Area(button.gameObject.AddComponent<Selectable>());
            // The label is kept in the button's Text field so the key can reach it later.
            button.Text = Text(button.gameObject, "Label", label);
            return button;
        }

        private static LED Led(GameObject parent, string name)
        {
            LED led = Add<LED>(parent, name);
            // The LED holds two children, one for on and one for off.
            led.LEDOn = Child(led.gameObject, "On");
            led.LEDOff = Child(led.gameObject, "Off");
            return led;
        }

        public static TournamentWhiteboard TournamentWhiteboard()
        {
            return Prefab("TournamentWhiteboard", () =>
            {
                TournamentWhiteboard board = Add<TournamentWhiteboard>(null, "TournamentWhiteboard");
                board.TitleText = Text(board.gameObject, "Title");
                board.NextRoundText = Text(board.gameObject, "NextRound");
                // The start button is an empty holder object here, with nothing added to it.
                board.StartButton = Child(board.gameObject, "StartButtonHolder");
                board.ScoreboardTable = Add<ScoreTable>(board.gameObject, "Scoreboard");
                // A row lays out a copy of its prefab text per column.
                Assets.Scripts.UI.WorldSpaceScoreTableRow row = Add<Assets.Scripts.UI.WorldSpaceScoreTableRow>(null, "ScoreTableRow");
                // The row has a single prefab text. The LayoutElement on it gives the UI layout
                // something to size each copied column by.
                row.PrefabText = Text(row.gameObject, "Column");
                row.PrefabText.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
                // The row is made with no parent and only handed to the table as its row prefab.
                board.ScoreboardTable.RowPrefab = row;
                TournamentDetailPage page = Add<TournamentDetailPage>(board.gameObject, "TournamentDetailPage");
                page.TextTitle = Identifier(page.gameObject);
                page.TextDescription = Text(page.gameObject, "Description");
                page.TextTime = Text(page.gameObject, "Time");
                page.TextModuleCount = Text(page.gameObject, "ModuleCount");
                page.TextStrikes = Text(page.gameObject, "Strikes");
                page.StartButton = Button(page.gameObject, "StartButton", "Start");
                // The board stands behind the desk facing the player, in units of two
                // centimetres, the start button at the foot of its page.
                page.transform.localPosition = new Vector3(0f, 1.2f, 1f);
                page.transform.localScale = Vector3.one * 0.02f;
                // -9.5 is the same foot row Paper uses for binder buttons, with the button centred
                // at x 0 because it is alone.
                page.StartButton.transform.localPosition = new Vector3(0f, -9.5f, 0f);
                board.TournamentDetailPage = page;
                return board;
            });
        }

        /// <summary>
        /// The screens of the unlock room, on the room's menu manager.
        /// </summary>
        public static void UnlockScreens(MenuManager menu)
        {
            // The three arrays line up by index, one entry per step. For example, step 1 pairs 0.5
            // transparency with a 0.2 m z offset and a render queue offset of -10.
            menu.StackTransparencySteps = new float[] { 1f, 0.5f, 0f };
            menu.StackLocalPositionSteps = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 0.2f), new Vector3(0f, 0f, 0.4f) };
            menu.StackRenderQueueOffsets = new int[] { 0, -10, -20 };
            menu.VerificationScreenPrefab = Prefab("VerificationScreen", VerificationScreen);
            menu.LearnMoreScreenNonVRPrefab = Prefab("LearnMoreScreen", LearnMoreScreen);
            // Three of the screens share OneButtonScreen and differ only in type, button label and
            // text. Each is wrapped in a lambda so Prefab gets a factory.
            menu.ControlsScreenPrefab = Prefab("ControlsScreen", () => OneButtonScreen<ControlsScreen>("ControlsScreen", "Back",
                "Use the left stick or d-pad to move, A to select, B to go back."));
            menu.ControlsTutorialIntroPrefab = Prefab("ControlsTutorialIntro", () => OneButtonScreen<ControlsTutorialIntro>("ControlsTutorialIntro", "Start",
                "Next, learn the controls on a practice bomb."));
            // The tutorial screen comes from BombPrefabs. It is registered here under its own name
            // like the other screens.
            menu.ControlsTutorialScreenPrefab = Prefab("ControlsTutorialScreen", BombPrefabs.ControlsTutorialScreen);
            menu.ControlsTutorialCompletePrefab = Prefab("ControlsTutorialComplete", () => OneButtonScreen<ControlsTutorialComplete>("ControlsTutorialComplete", "Continue",
                "Controls tutorial complete."));
            // This factory builds the dossier through Dossier, so the title screen depends on that
            // prefab.
            menu.DossierTitleMenuScreenPrefab = Prefab("DossierTitleMenuScreen", DossierTitleMenuScreen);
        }

        private static T Screen<T>(string name) where T : MenuScreen
        {
            T screen = Add<T>(null, name);
            // Every unlock-room screen gets a Selectable on its root, which Board and the screen
            // builders then fill with children.
            screen.gameObject.AddComponent<Selectable>();
            return screen;
        }

        private static T OneButtonScreen<T>(string name, string button, string text) where T : MenuScreen
        {
            T screen = Screen<T>(name);
            // The explanatory text is created here and not kept in any field.
            Text(screen.gameObject, "Text", text);
            // The single button is the only child. Its name is the label plus "Button", such as
            // "BackButton".
            screen.GetComponent<Selectable>().Children = new Selectable[] { Button(screen.gameObject, button + "Button", button) };
            // The row length is not set here, so Board uses whatever the Selectable holds. Any
            // value below one counts as one, and the button at index 0 then sits at x 0.
            Board(screen.GetComponent<Selectable>());
            return screen;
        }

        /// <summary>
        /// The game overview: panels stepped through with Next, Back on the first child.
        /// </summary>
        private static LearnMoreScreenNonVR LearnMoreScreen()
        {
            LearnMoreScreenNonVR screen = Screen<LearnMoreScreenNonVR>("LearnMoreScreen");
            string[] panels =
            {
                "One player defuses the bomb; the others read the manual.",
                "The defuser cannot see the manual; the experts cannot see the bomb.",
                "Talk to each other to defuse every module before time runs out.",
            };
            // One panel per string, so adding a line to the array adds a panel with no other
            // change.
            screen.Panels = new AnimatedPanel[panels.Length];
            for (int i = 0; i < panels.Length; i++)
            {
                screen.Panels[i] = Add<AnimatedPanel>(screen.gameObject, "Panel" + i);
                // An empty array, not null, so the panel has no extra vertex colours to fade.
                screen.Panels[i].ObjectsToFade = new VertexColor[0];
                Text(screen.Panels[i].gameObject, "Text", panels[i]);
            }
            Selectable previous = Button(screen.gameObject, "PreviousButton", "Back");
            // The Back button gets FadeOnOff and ChildTransparency, so the screen can fade it. The
            // Next button gets neither.
            screen.PreviousButton = previous.gameObject.AddComponent<FadeOnOff>();
            previous.gameObject.AddComponent<ChildTransparency>();
            // Both button texts are found through GetComponentInChildren, which works because each
            // button's only TextMeshPro is its label.
            screen.PreviousButtonText = previous.GetComponentInChildren<TextMeshPro>();
            Selectable next = Button(screen.gameObject, "NextButton", "Next");
            screen.NextButtonText = next.GetComponentInChildren<TextMeshPro>();
            Selectable selectable = screen.GetComponent<Selectable>();
            selectable.Children = new Selectable[] { previous, next };
            selectable.ChildRowLength = 2;
            // Index 1 is Next, so the screen opens on Next. Board's row of two places Back at x
            // -0.05 and Next at x 0.05.
            selectable.DefaultSelectableIndex = 1;
            Board(selectable);
            return screen;
        }

        /// <summary>
        /// The code pad: digits 1 to 9 in rows of three, then 0 and delete, then learn more and
        /// submit; slots 9 and 12 stay empty.
        /// </summary>
        private static VerificationScreen VerificationScreen()
        {
            VerificationScreen screen = Screen<VerificationScreen>("VerificationScreen");
            screen.DescriptionText = Text(screen.gameObject, "Description");
            screen.VeriCodeFieldLabelText = Text(screen.gameObject, "CodeLabel");
            // Three digit slots, each a text inside its own backing, which also gets a
            // VertexColor.
            screen.Digits = new TextMeshPro[3];
            screen.DigitBackings = new VerificationDigitBacking[3];
            for (int i = 0; i < screen.Digits.Length; i++)
            {
                screen.DigitBackings[i] = Add<VerificationDigitBacking>(screen.gameObject, "DigitBacking" + i);
                screen.DigitBackings[i].gameObject.AddComponent<VertexColor>();
                screen.Digits[i] = Text(screen.DigitBackings[i].gameObject, "Digit" + i);
            }
            // The incorrect backing carries both a flash-and-fade component and a VertexColor. The
            // correct backing is just a VertexColor.
            screen.IncorrectBacking = Add<FlashAndFadeVertAlpha>(screen.gameObject, "IncorrectBacking");
            screen.IncorrectBacking.gameObject.AddComponent<VertexColor>();
            screen.CorrectBacking = Add<VertexColor>(screen.gameObject, "CorrectBacking");

            // Fifteen slots make five rows of three. Keys 1 to 9 fill indices 0 to 8, so index i
            // holds digit i + 1.
            Selectable[] keys = new Selectable[15];
            for (int i = 0; i < 9; i++)
            {
                keys[i] = Button(screen.gameObject, "Key" + (i + 1), (i + 1).ToString());
            }
            // 0 and Delete take the middle and right of row 3, and Learn More and Submit the
            // middle and right of row 4. That leaves the left of both rows null.
            keys[10] = Button(screen.gameObject, "Key0", "0");
            keys[11] = Button(screen.gameObject, "Delete", "Delete");
            keys[13] = Button(screen.gameObject, "LearnMore", "Learn More");
            keys[14] = Button(screen.gameObject, "Submit", "Submit");
            Selectable selectable = screen.GetComponent<Selectable>();
            selectable.Children = keys;
            selectable.ChildRowLength = 3;
            // Worked through Board: Submit at index 14 is column 2, row 4, so it lands at (0.1,
            // -0.24).
            Board(selectable);
            return screen;
        }

        /// <summary>
        /// A screen's buttons in its grid, on the screen's face toward the player (its x and y),
        /// each with a pointer box of its own.
        /// </summary>
        private static void Board(Selectable screen)
        {
            // Max keeps the row length at least one, which also keeps the modulo and the division
            // below from dividing by zero.
            int rowLength = Mathf.Max(1, screen.ChildRowLength);
            for (int i = 0; i < screen.Children.Length; i++)
            {
                // Null slots, such as the code pad's gaps, get no position or box.
                if (screen.Children[i] != null)
                {
                    // Columns are centred on x 0, 10 cm apart, and each row is 6 cm lower. With a
                    // row length of 3, the columns fall at -0.1, 0 and 0.1. With a row length of
                    // 2, they fall at -0.05 and 0.05.
                    screen.Children[i].transform.localPosition = new Vector3(0.1f * (i % rowLength - (rowLength - 1) / 2f), -0.06f * (i / rowLength), 0f);
                    // This assumes each child's SelectableArea already has a BoxCollider. The 9 by
                    // 5 cm box fits within the 10 by 6 cm grid spacing.
                    screen.Children[i].SelectableArea.GetComponent<BoxCollider>().size = new Vector3(0.09f, 0.05f, 0.01f);
                }
            }
            // Init runs only after every child has been placed and its box resized.
            screen.Init();
        }

        private static DossierTitleMenuScreen DossierTitleMenuScreen()
        {
            DossierTitleMenuScreen screen = Screen<DossierTitleMenuScreen>("DossierTitleMenuScreen");
            // This goes through Dossier, and so through Prefab under the name "Dossier", like
            // every other caller of that builder.
            screen.DossierMenuPrefab = Dossier();
            // The spawn sits 0.8 m up and 0.5 m out in the screen's space. The meaning of the last
            // argument belongs to RoomPrefabs.
            screen.DossierSpawn = RoomPrefabs.Spawn(screen.gameObject, "DossierSpawn", new Vector3(0f, 0.8f, 0.5f), 3);
            screen.Light = Child(screen.gameObject, "Light");
            screen.BaseTrans = Child(screen.gameObject, "Base").transform;
            // The controls screen place is an empty child, a transform to position against.
            screen.ControlsScreenTransform = Child(screen.gameObject, "ControlsScreenPlace").transform;
            return screen;
        }

        /// <summary>
        /// The second screen: the interactive manual (blank pages without the art) and the
        /// mirrored display's overlays.
        /// </summary>
        public static GameObject SecondScreenManager()
        {
            return Prefab("SecondScreenManager", () =>
            {
                SecondScreenManager manager = Add<SecondScreenManager>(null, "SecondScreenManager");
                // The manager and its controls share the same SelectableManager object, so both
                // work against one set of selectables.
                manager.SelectableManager = Add<SelectableManager>(manager.gameObject, "SelectableManager");
                manager.SecondScreenControls = Add<InteractiveManualControls>(manager.gameObject, "Controls");
                manager.SecondScreenControls.SelectableManager = manager.SelectableManager;

                SecondScreenInteractiveManual screen = Add<SecondScreenInteractiveManual>(manager.gameObject, "InteractiveManual");
                // The manual is built fresh by InteractiveManual. It is not registered through
                // Prefab.
                screen.InteractiveManualPrefab = InteractiveManual();
                screen.Logo = Child(screen.gameObject, "Logo");
                // Both instruction texts are kept as objects, not texts, so the screen can show or
                // hide them whole.
                screen.WaitingForVRInstructions = Text(screen.gameObject, "WaitingForInput", "Press a button on the defuser's controller").gameObject;
                screen.VRReadyInstructions = Text(screen.gameObject, "Ready", "Press a button on another controller, or space, to read the manual here").gameObject;
                screen.BombManualText = Text(screen.gameObject, "BombManual");
                screen.LoadingOverlayImage = Add<LoadingOverlayImage>(screen.gameObject, "LoadingImage");
                screen.LoadingOverlayImage.gameObject.AddComponent<ChildTransparency>();
                manager.SecondScreenInteractiveManual = screen;

                MirroredDisplayOverlay mirror = Add<MirroredDisplayOverlay>(manager.gameObject, "MirroredDisplayOverlay");
                // The scoreboard has no parent. It is kept only as the overlay's prefab, while the
                // timer and warning below are children of the overlay.
                MirrorOverlayScoreboard scoreboard = Add<MirrorOverlayScoreboard>(null, "Scoreboard");
                scoreboard.MidRoundScoreboard = Add<MidRoundScoreboard>(scoreboard.gameObject, "MidRound");
                // The mid-round board hides and shows its canvas, so the texts sit under it.
                MidRoundScoreboard mid = scoreboard.MidRoundScoreboard;
                mid.Canvas = Add<Canvas>(mid.gameObject, "Canvas");
                mid.RoundText = Add<UnityEngine.UI.Text>(mid.Canvas.gameObject, "Round");
                mid.TeamText = Add<UnityEngine.UI.Text>(mid.Canvas.gameObject, "Team");
                mid.ScoreText = Add<UnityEngine.UI.Text>(mid.Canvas.gameObject, "Score");
                scoreboard.BetweenRoundScoreboard = Add<BetweenRoundScoreboard>(scoreboard.gameObject, "BetweenRounds");
                BetweenRoundScoreboard between = scoreboard.BetweenRoundScoreboard;
                between.Canvas = Add<Canvas>(between.gameObject, "Canvas");
                // The score table sits under the between-rounds canvas, so it shows and hides with
                // that canvas.
                between.ScoreTable = Add<ScoreTable>(between.Canvas.gameObject, "ScoreTable");
                Assets.Scripts.UI.ScreenSpaceScoreTableRow row = Add<Assets.Scripts.UI.ScreenSpaceScoreTableRow>(null, "ScoreTableRow");
                row.TextPrefab = Add<UnityEngine.UI.Text>(row.gameObject, "Column");
                // As with the whiteboard's rows, one prefab text with a LayoutElement per column,
                // but here it is a UI Text on a canvas rather than a TextMeshPro.
                row.TextPrefab.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
                between.ScoreTable.RowPrefab = row;
                between.SingleScoreText = Add<UnityEngine.UI.Text>(between.Canvas.gameObject, "SingleScore");
                mirror.ScoreboardOverlayPrefab = scoreboard;
                mirror.BombTimerOverlay = Add<MirrorOverlayBombTimer>(mirror.gameObject, "BombTimer");
                // The overlay stays on and shows or hides the object that holds the time.
                mirror.BombTimerOverlay.ParentGO = Child(mirror.BombTimerOverlay.gameObject, "Display");
                mirror.BombTimerOverlay.Text = Text(mirror.BombTimerOverlay.ParentGO, "Time");
                // The spectator warning is a PulseChildOpacity directly under the overlay.
                mirror.SpectatorWarning = Add<PulseChildOpacity>(mirror.gameObject, "SpectatorWarning");
                manager.MirroredDisplayOverlay = mirror;
                return manager.gameObject;
            });
        }

        private static InteractiveManual InteractiveManual()
        {
            // A page for the introduction and one per module the game names.
            List<string> pages = new List<string> { "Introduction" };
            // Empty and Mod keys are left out, so each remaining entry of the mapping adds its
            // name as a page after Introduction, in the order the mapping yields them.
            pages.AddRange(MissionUtil.ModuleNameMapping.Where(module => module.Key != ComponentTypeEnum.Empty && module.Key != ComponentTypeEnum.Mod).Select(module => module.Value));
            InteractiveManual manual = Add<InteractiveManual>(null, "InteractiveManual");
            manual.ManualPageMaterials = new List<Material>();
            foreach (string page in pages)
            {
                // Each page gets its own material on the Standard shader, named after the page.
                // Index i of the materials matches index i of the page names.
                Material material = new Material(Shader.Find("Standard"));
                material.name = page;
                manual.ManualPageMaterials.Add(material);
            }

            InteractiveManualGridView grid = Add<InteractiveManualGridView>(manual.gameObject, "GridView");
            grid.gameObject.AddComponent<Selectable>();
            grid.PageNames = pages;
            // ToArray copies the list, so materials added to the manual's list later do not reach
            // the grid's thumbnail array.
            grid.ThumbnailMaterialsPC = manual.ManualPageMaterials.ToArray();
            grid.PageNameLabel = Text(grid.gameObject, "PageName");
            grid.ThumbnailsParent = Child(grid.gameObject, "Thumbnails");
            ManualPageThumbnail thumbnail = Add<ManualPageThumbnail>(null, "Thumbnail");
            thumbnail.gameObject.AddComponent<MeshRenderer>();
            // The thumbnail prefab is made with no parent, with a renderer, a Selectable and an
            // area.
            Area(thumbnail.gameObject.AddComponent<Selectable>());
            grid.ThumbnailPrefab = thumbnail;
            manual.GridView = grid;

            InteractiveManualLargePageView large = Add<InteractiveManualLargePageView>(manual.gameObject, "LargePageView");
            large.ParentSelectable = large.gameObject.AddComponent<Selectable>();
            large.Selectable = Add<Selectable>(large.gameObject, "Page");
            // The link is set both ways: the inner page's parent is the outer Selectable, and the
            // outer Selectable's only child is the page.
            large.Selectable.Parent = large.ParentSelectable;
            large.ParentSelectable.Children = new Selectable[] { large.Selectable };
            large.PageLeftPivot = Child(large.gameObject, "LeftPivot");
            // Each page renderer sits under its own pivot object, so the pivot, not the renderer,
            // is what moves or scales: left, right and single.
            large.PageLeft = Add<MeshRenderer>(large.PageLeftPivot, "Left");
            large.PageRightPivot = Child(large.gameObject, "RightPivot");
            large.PageRight = Add<MeshRenderer>(large.PageRightPivot, "Right");
            large.PageSingleScalePivot = Child(large.gameObject, "SinglePivot");
            large.PageSingle = Add<MeshRenderer>(large.PageSingleScalePivot, "Single");
            manual.LargePageView = large;

            manual.HelpHUD = Add<InteractiveManualHelp>(manual.gameObject, "HelpHUD");
            // The help HUD and the help overlay are two separate InteractiveManualHelp objects on
            // the manual.
            manual.HelpOverlay = Add<InteractiveManualHelp>(manual.gameObject, "HelpOverlay");
            return manual;
        }
    }
}
