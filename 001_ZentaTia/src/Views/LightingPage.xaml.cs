using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using ZentaTia.Commands;
using ZentaTia.i18n;
using ZentaTia.ViewModel;
using ZentaTia.Models;
using ZentaTia.Service;
using ZentaTia.Utilities;

namespace ZentaTia.Views
{
	/// <summary>
	/// Interaction logic for LightingPage.xaml
	/// </summary>
	public partial class LightingPage : UserControl
	{
		private Rectangle SelectedRect;
		/// <summary>
		/// Combo box index last accepted by OnCustUserChanged; it is restored when creating a
		/// profile is refused or produces no new profile.
		/// </summary>
		private int prevProfileIndex;
		/// <summary>
		/// Dialog services are created lazily on first use; _createProfile is also reset to null
		/// after use inside OpenProfileManager.
		/// </summary>
		private DialogService _createProfile;
		private DialogService _profileManager;
		private DialogService _editProfile;
		private DialogService _confirmRemoval;
		/// <summary>
		/// These four brushes are created together on the first InitAnimatedBrush call and
		/// registered as AnimatedBrush, AniLogoBrush, AniAreoBrush and AniFrostBrush so storyboards
		/// can target them by name; they stay null until then.
		/// </summary>
		private SolidColorBrush animatedBrush;
		private SolidColorBrush brLogo;
		private SolidColorBrush brAreo;
		private SolidColorBrush brFrost;

		public LightViewModel model = new LightViewModel();
		/// <summary>
		/// Each count equals the length of the matching colour table below; the builders index the
		/// tables with these counts and modulo them, so a table and its count must change together.
		/// </summary>
		static int nRainbowColors = 7;
		static int nMagicColors = 15;
		static int nMeteorColors = 12;
		/// <summary>
		/// Per-zone values in slot order FrostBlade, AeroBlade, Logo (storyboard slots 0, 1, 2 in
		/// the random effects). The first two arrays are finite repeat counts; for speed,
		/// rnd.Next(5) gives 0 to 4, so 9 minus it gives a speed of 5 to 9.
		/// </summary>
		private static int[] randomBreathing = { 5, 1, 3 };
		private static int[] randomBlink = { 9, 1, 1 };
		private static int[] randomSpeed = { 5, 7, 6 };     // FrostBlade, AeroBlade, Logo
		private static int[] randomDuration = { 5, 7, 7 };  // FrostBlade, AeroBlade, Logo

		/// <summary>
		/// Seven colours for the colour-cycling variants of breathing, heartbeat, blink and wave,
		/// for RainbowStack, and for random colour picks.
		/// </summary>
		Color[] RainbowColorTable = new Color[]{
			Color.FromRgb(250,  0,  0),
			Color.FromRgb(175, 75,  0),
			Color.FromRgb(125,125,  0),
			Color.FromRgb(  0,250,  0),
			Color.FromRgb(  0,150,100),
			Color.FromRgb(  0,  0,250),
			Color.FromRgb(200,  0, 50)
		};
		/// <summary>
		/// Fifteen colours, each a fixed step from its neighbour; SetupRainbowEffect fades from
		/// each entry to the next and SetupRisenEffect steps through them, both wrapping from the
		/// last entry back to the first.
		/// </summary>
		Color[] MagicColorTable = new Color[]{
			Color.FromRgb(250,  0,  0),
			Color.FromRgb(200, 50,  0),
			Color.FromRgb(150,100,  0),
			Color.FromRgb(100,150,  0),
			Color.FromRgb( 50,200,  0),
			Color.FromRgb(  0,250,  0),
			Color.FromRgb(  0,200, 50),
			Color.FromRgb(  0,150,100),
			Color.FromRgb(  0,100,150),
			Color.FromRgb(  0, 50,200),
			Color.FromRgb(  0,  0,250),
			Color.FromRgb( 50,  0,200),
			Color.FromRgb(100,  0,150),
			Color.FromRgb(150,  0,100),
			Color.FromRgb(200,  0, 50),
		};
		/// <summary>
		/// Twelve colours that Snake pulses through in turn on every LED.
		/// </summary>
		Color[] MeteorColorTable = new Color[]{
			Color.FromRgb(250,  0,  0),
			Color.FromRgb(200, 50,  0),
			Color.FromRgb(100,150,  0),
			Color.FromRgb( 50,200,  0),
			Color.FromRgb(  0,250,  0),
			Color.FromRgb(  0,200, 50),
			Color.FromRgb(  0,150,100),
			Color.FromRgb(  0,100,150),
			Color.FromRgb(  0,  0,250),
			Color.FromRgb( 50,  0,200),
			Color.FromRgb(150,  0,100),
			Color.FromRgb(200,  0, 50),
		};
		//  Order of Storyboard to Lighting Areas
		//  FrostBlade   AeroBlade     Logo
		string[] targetNameLeft = new string[]{ "AniFrostBrush", "AniAreoBrush", "AniLogoBrush" };
		/// <summary>
		/// Reverse of targetNameLeft. Wave gives the zone at position i a start delay proportional
		/// to i, so choosing between the two arrays decides which end the wave starts from.
		/// </summary>
		string[] targetNameRight = new string[]{ "AniLogoBrush", "AniAreoBrush", "AniFrostBrush" };
		//  Storyboard for LED Direction (Whole 28 LEDs)
		static int logoLEDs = 4;
		/// <summary>
		/// Per-zone LED counts; the sum is 4 + 16 + 8 = 28, and AreaLEDStart, AreaLEDEnd and
		/// DoubleAeroBladeConvert all rely on these three values.
		/// </summary>
		static int areoBladeLEDs = 16;
		static int frostBladeLEDs = 8;
		static int totalLEDs = logoLEDs + areoBladeLEDs + frostBladeLEDs;
		/// <summary>
		/// Filled by InitTargetLEDNames or InitTargetLEDNames_Snake with per-LED brush names; for
		/// every index k, Left[k] equals Right[totalLEDs - 1 - k].
		/// </summary>
		string[] targetLEDNameLeft = new string[totalLEDs];
		string[] targetLEDNameRight = new string[totalLEDs];
		// Paths for breathing, heartbeat, and blink effect
		KeySpline riseSpline = new KeySpline(0.0, 0.5,       0.5, 1.0);
		/// <summary>
		/// riseSpline starts steep and eases into its target colour; fallSpline starts slowly and
		/// speeds up toward its end, so a pulse brightens quickly and fades late.
		/// </summary>
		KeySpline fallSpline = new KeySpline(0.5, 0.0,       1.0, 0.5);
		/// <summary>
		/// Alpha is 0, so this "black" is fully transparent and the drawing underneath shows
		/// through wherever an animation reaches it.
		/// </summary>
		private Color black = Color.FromArgb(0,0,0,0);
		/// <summary>
		/// Seeded from a new Guid's hash so random effects vary between instances created close
		/// together.
		/// </summary>
		private Random rnd = new Random(Guid.NewGuid().GetHashCode());
		/// <summary>
		/// Three storyboard slots. A single-zone simulation uses slot 0 for the chosen zone and
		/// slots 1 and 2 for the other zones; the random effects use slots 0, 1 and 2 for
		/// FrostBlade, AeroBlade and Logo.
		/// </summary>
		private Storyboard[] effectStoryboard = new Storyboard[3];

		public LightingPage()
		{
			InitializeComponent();
			DataContext = model;
			// To sync with current page and brightness control
			model.PropertyChanged += Model_PropertyChanged;
			SelectedRect = FirstRect;
			TranslationSource.Instance.PropertyChanged += LangChanged;
			Loaded += Window_Loaded;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Pushes the model's current colour into the picker once the control is loaded.
			LColorPicker.JustSyncColor(model.AreaColor);
		}

		//Language Changed
		private void LangChanged(object sender, PropertyChangedEventArgs e)
		{
			// PROFILENAMES stays null until SelectVGACard fills it, so nothing is rebuilt before a
			// card has been selected.
			if(PROFILENAMES != null)
			{
				// ListProfiles removes every entry after the first, so the selection is saved and
				// then reapplied to the rebuilt list.
				var selectIndex = CustUserComboBox.SelectedIndex;
				ListProfiles();
				CustUserComboBox.SelectedIndex = selectIndex;

				// The effect lists are rebuilt to pick up the new language; the selected index is
				// saved first so the same position is reapplied after both lists are replaced.
				var EffectIndex = model.EffectSelect;
				model.EffectListUI = DisplayCardModel.GetEffectListForDisplay(model.Area);
				model.EffectList = DisplayCardModel.GetEffectList(model.Area);
				model.EffectSelect = EffectIndex;
			}
		}

		/*******************************************/
		/***                                     ***/
		/***            Lighting Effects         ***/
		/***                                     ***/
		/*******************************************/
		DisplayCardModel.Effect runningEffect;

		// Color looped in Breathing Random or Blink Random effects
		private void ColorAnimationCompleted(object sender, EventArgs e)
		{
			// Only finite-repeat animations register this handler (repeat != 0 in
			// SetupBreathingEffect and SetupBlinkEffect), and only the random effects pass a
			// nonzero repeat.
			if (runningEffect == DisplayCardModel.Effect.BreathingRandom ||
					runningEffect == DisplayCardModel.Effect.BlinkRandom)
			{
				// The sender is the animation's clock; its timeline Name was set to the target
				// brush name by SetupStoryboard, and each random storyboard carries that same
				// name.
				string clockName = ((ColorAnimationUsingKeyFrames)(sender as Clock).Timeline).Name;
				// The finished animation is matched to its slot by name; if no slot matches, slot
				// 0 is used.
				int i = 0;
				for (int j = 0; j < 3; j++)
				{
					if (effectStoryboard[j] != null && effectStoryboard[j].Name == clockName)
					{
						i = j;
						break;
					}
				}
				// The finished storyboard is stopped and its slot cleared before SetupStoryboard
				// stores a replacement in the same slot.
				effectStoryboard[i].Stop(this);
				effectStoryboard[i] = null;

				// loop an animation
				ColorAnimationUsingKeyFrames innerAnimation = null;
				if (runningEffect == DisplayCardModel.Effect.BreathingRandom)
				{
					// Slot i also indexes the per-zone random tables. For AeroBlade (i = 1),
					// rnd.Next(7) gives 0 to 6, so the speed is 3 to 9 and the duration index is 0
					// to 6.
					innerAnimation = SetupBreathingEffect(
							false, // variableColor,
							9 - rnd.Next(randomSpeed[i]),
							rnd.Next(randomDuration[i]),
							RainbowColorTable[rnd.Next(nRainbowColors)],
							randomBreathing[i],
							0// shift
					);
				}
				else if (runningEffect == DisplayCardModel.Effect.BlinkRandom)
				{
					innerAnimation = SetupBlinkEffect(
							false, // variableColor,
							9 - rnd.Next(randomSpeed[i]),
							rnd.Next(randomDuration[i]),
							RainbowColorTable[rnd.Next(nRainbowColors)],
							randomBlink[i]
					);
				}
				// Reusing clockName keeps the new animation on the same brush, and because its
				// repeat is nonzero it registers this handler again, so the zone keeps getting new
				// random colours.
				SetupStoryboard(i, innerAnimation, clockName);
			}
		}

		//    speed : 0(fastest) ~ 9(slowest)
		//    duration : 0(shortest) ~ 9(longest)
		// repeat : Zero for infinite, Non-Zero for repeat
		private ColorAnimationUsingKeyFrames SetupBreathingEffect(
				bool variableColor,
				int speed,
				int duration,
				Color color,
				int repeat,
				int shift)
		{
			// Time Period of Breathing Effect
			//  - It takes (riseSpline + fallSpline + duration) time to completing cycle
			//  - Each time is choosed from these two constant arrays respectively according to speed and duration
			double[] durationSpeedTable = { 10.0, 15.0, 20.0, 25.0, 30, 40, 50, 100, 200, 400 };
			double[] durationDurationTable = { 10.0, 20.0, 50.0, 100, 200, 400, 600, 800, 1000, 1200 };

			ColorAnimationUsingKeyFrames innerAnimation = new ColorAnimationUsingKeyFrames();
			// Setup Duration to finish Lighting
			//  - time = (effectSpeed + effectDuration + effectSpeed) * 7 (if RainbowLighting)
			//  - time = effectSpeed + effectDuration + effectSpeed       (otherwise)
			double effectTime = durationSpeedTable[9 - speed] * 10 / 1000.0;
			double effectSpeed = effectTime;
			double effectDuration = durationDurationTable[duration] * 10 / 1000.0;
			// With variableColor the cycle runs once per rainbow colour, so the total duration is
			// seven times one cycle.
			double duration1 = (effectTime + effectSpeed + effectDuration) * (variableColor ? nRainbowColors : 1);
			innerAnimation.Duration = TimeSpan.FromSeconds(duration1);

			// Setup Sequence of Colors
			//  - riseSpline + fallSpline + duration
			double effectDurationTime = 0;
			// Key times accumulate in effectDurationTime, so the frames are added in time order
			// and the last black frame is held until the total duration set above.
			for (int i = 0; i < (variableColor ? nRainbowColors : 1); i++)
			{
				// Step1: starting color : black
				innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectTime;

				// step2: rising color : single Color or Random Rainbow Color
				innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(variableColor ? RainbowColorTable[(shift + i) % nRainbowColors] : color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), riseSpline));
				effectDurationTime += effectSpeed;

				// step3: falling color : black
				innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), fallSpline));
				effectDurationTime += effectDuration;
			}

			// A nonzero repeat plays that many times and then raises Completed; zero loops forever
			// and never raises it.
			if (repeat != 0)
			{
				innerAnimation.Completed += ColorAnimationCompleted;
				innerAnimation.RepeatBehavior = new RepeatBehavior(repeat);
			}
			else
			{
				innerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			}

			return innerAnimation;
		}

		/// <summary>
		/// Heartbeat: each cycle holds two rise/fall pulses and then a rest. Example: speed 9,
		/// duration 0 gives 5 * 10 / 1000 = 0.05 s per step and a 0.3 s rest, so frames fall at 0,
		/// 0.05, 0.1, 0.15 and 0.2 s and the cycle lasts 0.5 s.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupHeartbeatEffect(
				bool variableColor,
				int speed,
				int duration1,
				Color color)
		{
			double[] durationSpeedTable = { 5.0, 10.0, 20.0, 30.0, 40.0, 50.0, 60.0, 70.0, 80.0, 100.0 };
			double[] durationDurationTable = { 30.0, 50.0, 70.0, 90.0, 110.0, 130.0, 150.0, 170.0, 190.0, 210.0 };

			ColorAnimationUsingKeyFrames innerAnimation1 = new ColorAnimationUsingKeyFrames();
			double effectSpeed = durationSpeedTable[9 - speed] * 10 / 1000.0;
			double effectSpeed1 = effectSpeed;
			double effectDuration1 = durationDurationTable[duration1] * 10 / 1000.0;
			// Two black-to-colour gaps and two colour-to-black gaps plus the rest, repeated seven
			// times when the colour cycles.
			double duration = (effectSpeed * 2 + effectSpeed1 * 2 + effectDuration1) * (variableColor ? nRainbowColors : 1);
			innerAnimation1.Duration = TimeSpan.FromSeconds(duration);

			double effectDurationTime2 = 0;
			for (int i = 0; i < (variableColor ? nRainbowColors : 1); i++)
			{
				// Step1: start point : black
				innerAnimation1.KeyFrames.Add(new DiscreteColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime2))));
				effectDurationTime2 += effectSpeed;
				// Step2: : rising color
				innerAnimation1.KeyFrames.Add(new SplineColorKeyFrame(variableColor ? RainbowColorTable[i] : color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime2)), riseSpline));
				effectDurationTime2 += effectSpeed1;
				// Step3: falling color
				innerAnimation1.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime2)), fallSpline));
				effectDurationTime2 += effectSpeed;
				// Step4: : rising color
				innerAnimation1.KeyFrames.Add(new SplineColorKeyFrame(variableColor ? RainbowColorTable[i] : color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime2)), riseSpline));
				effectDurationTime2 += effectSpeed1;
				// Step5: falling color
				innerAnimation1.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime2)), fallSpline));
				effectDurationTime2 += effectDuration1;
			}
			innerAnimation1.RepeatBehavior = RepeatBehavior.Forever;
			return innerAnimation1;
		}

		/// <summary>
		/// Blink switches with discrete frames, so there is no fade. One is added to each table
		/// value. Example: speed 9 gives (1 + 1) * 10 / 1000 = 0.02 s lit; duration 0 gives (1 +
		/// 10) * 10 / 1000 = 0.11 s dark, so one blink lasts 0.13 s.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupBlinkEffect(
				bool variableColor,
				int speed,
				int duration,
				Color color,
				int repeat)
		{
			double[] durationSpeedTable = { 1, 10.0, 25.0, 50.0, 100.0, 150.0, 200.0, 250.0, 300.0, 500.0 };
			double[] durationDurationTable = { 10.0, 25.0, 50.0, 100.0, 150.0, 200.0, 250.0, 300.0, 350.0, 500.0 };

			ColorAnimationUsingKeyFrames innerAnimation = new ColorAnimationUsingKeyFrames();
			double effectTime = (1 + durationSpeedTable[9 - speed]) * 10 / 1000.0;
			double effectDuration = (1 + durationDurationTable[duration]) * 10 / 1000.0;
			double innerDuration = (effectTime + effectDuration) * (variableColor ? nRainbowColors : 1);
			innerAnimation.Duration = TimeSpan.FromSeconds(innerDuration);

			double effectDurationTime = 0;
			for (int i = 0; i < (variableColor ? nRainbowColors : 1); i++)
			{
				innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(variableColor ? RainbowColorTable[i] : color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectTime;
				innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectDuration;
			}
			// Same repeat rule as breathing: a nonzero count ends and raises Completed for the
			// random effect; zero loops forever.
			if (repeat != 0)
			{
				innerAnimation.Completed += ColorAnimationCompleted;
				innerAnimation.RepeatBehavior = new RepeatBehavior(repeat);
			}
			else
			{
				innerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			}
			return innerAnimation;
		}

		/// <summary>
		/// Shows each of the fifteen colours for effectDuration, then fades over effectSpeed to the
		/// next colour; the modulo makes the last colour fade into the first, so the loop restarts
		/// without a jump. Example: speed 9, duration 0 gives 0.05 s fades and no hold, 0.75 s per
		/// full loop. startTime moves every frame later; SequentialRainbow uses it to stagger LEDs.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupRainbowEffect(
				double startTime,
				int speed,
				int duration1)
		{
			double[] durationSpeedTable = { 5.0, 10.0, 20.0, 40.0, 60.0, 80.0, 100.0, 150.0, 200.0, 250.0 };
			double[] durationDurationTable = { 0.0, 10.0, 20.0, 40.0, 60.0, 80.0, 100.0, 150.0, 200.0, 250.0 };

			ColorAnimationUsingKeyFrames innerAnimation2 = new ColorAnimationUsingKeyFrames();
			double effectSpeed = durationSpeedTable[9 - speed] * 10 / 1000.0;
			double effectDuration = durationDurationTable[duration1] * 10 / 1000.0;
			// The total covers the fifteen hold-and-fade pairs and does not include startTime.
			double duration = (effectSpeed + effectDuration) * nMagicColors;
			innerAnimation2.Duration = TimeSpan.FromSeconds(duration);
			double effectDurationTime = startTime;
			for (int j = 0; j < nMagicColors; j++)
			{
				innerAnimation2.KeyFrames.Add(new DiscreteColorKeyFrame(MagicColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectDuration;
				innerAnimation2.KeyFrames.Add(new SplineColorKeyFrame(MagicColorTable[(j + 1) % nMagicColors], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), riseSpline));
				effectDurationTime += effectSpeed;
			}
			innerAnimation2.RepeatBehavior = RepeatBehavior.Forever;
			return innerAnimation2;
		}

		/// <summary>
		/// Steps through all fifteen colours with discrete frames, starting shift entries into the
		/// table, so LEDs with consecutive shifts show neighbouring colours at any moment. Example:
		/// speed 9 gives 3 * 10 / 1000 = 0.03 s per colour and a 0.45 s loop.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupRisenEffect(
				int shift,
				int speed)
		{
			double[] durationTable = { 3.0, 5.0, 7.0, 9.0, 11.0, 13.0, 15.0, 20.0, 30.0, 40.0 };

			ColorAnimationUsingKeyFrames innerAnimation = new ColorAnimationUsingKeyFrames();
			double effectSpeed = durationTable[9 - speed] * 10 / 1000.0;
			double duration = effectSpeed * nMagicColors;
			innerAnimation.Duration = TimeSpan.FromSeconds(duration);
			double effectDurationTime = 0;
			for (int j = 0; j < nMagicColors; j++)
			{
				innerAnimation.KeyFrames.Add(
					new DiscreteColorKeyFrame(
						MagicColorTable[(shift + j) % nMagicColors],
						KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))
					)
				);
				effectDurationTime += effectSpeed;
			}
			innerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			return innerAnimation;
		}

		/// <summary>
		/// A single pulse per cycle with a long rise (four times the lead-in) and a rest; index
		/// delays the pulse by 1.25 lead-ins per position. Example: speed 9, duration 0 gives a
		/// lead-in of 0.02 s, a rise of 0.08 s and a rest of 0.5 + 0.007 = 0.507 s, so the cycle is
		/// 0.607 s; the zone at index 2 starts 0.05 s later.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupWaveEffect(
			bool variableColor,
			int index,
			int speed,
			int duration1,
			Color color
		)
		{
			double[] durationTable = { 2.0, 4.0, 8.0, 12.0, 16.0, 20.0, 26.0, 35.0, 40.0, 50.0 };
			double[] durationDurationTable = { 50.0, 75.0, 100.0, 125.0, 150.0, 200.0, 250.0, 300.0, 350.0, 400.0 };

			ColorAnimationUsingKeyFrames innerAnimation = new ColorAnimationUsingKeyFrames();
			double effectSpeed = durationTable[9 - speed] * 10 / 1000.0;
			double effectSpeed1 = effectSpeed * 4;
			double effectDuration = durationDurationTable[duration1] * 10 / 1000.0 + 0.35 * effectSpeed;
			double effectDuration1 = 1.25 * effectSpeed;
			double duration = (effectSpeed + effectSpeed1 + effectDuration) * (variableColor ? nRainbowColors : 1);
			innerAnimation.Duration = TimeSpan.FromSeconds(duration);

			double effectDurationTime = effectDuration1 * index;
			for (int i = 0; i < (variableColor ? nRainbowColors : 1); i++)
			{
				// Step1: start point : black
				innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectSpeed;
				// Step2: : rising color
				innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(variableColor ? RainbowColorTable[i] : color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), riseSpline));
				effectDurationTime += effectSpeed1;
				// Step3: : falling clor
				innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), fallSpline));
				effectDurationTime += effectDuration;
			}
			innerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			return innerAnimation;
		}

		/// <summary>
		/// Builds one LED of a stacking bar. For each rainbow colour the LED pulses barLength =
		/// total - shift times, with every pulse 3 percent shorter than the one before, then turns
		/// solid once the stack reaches it and finally fades out. Example: total 4, shift 1 gives
		/// three pulses, then the solid colour from the fourth step on.
		/// </summary>
		private ColorAnimationUsingKeyFrames SetupRainbowStack(
			int shift,
			int total,
			int speed
		)
		{
			double[] durationTable = { 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, 8.0, 9.0, 11.0, 13.0 };
			ColorAnimationUsingKeyFrames innerAnimation = new ColorAnimationUsingKeyFrames();
			double effectSpeed = durationTable[9 - speed] * 10 / 1000.0;
			double effectSpeed1 = effectSpeed * 4;
			double effectDuration = effectSpeed;
			// The black gap after each pulse is 32 lead-ins plus one second; at speed 9 the
			// lead-in is 0.02 s, so the gap is 1.64 s.
			double effectDuration1 = 32.0 * effectDuration + 1.00;

			double duration = (effectSpeed + effectSpeed1 + effectDuration1) * nRainbowColors * (total + 1);

			// changeOrder picks spline or linear rise and fall frames; as initialised it picks the
			// linear ones.
			bool changeOrder = false;
			innerAnimation.Duration = TimeSpan.FromSeconds(duration);
			// Each LED starts shift lead-ins later; that offset is subtracted again before the
			// final duration is set.
			double effectDurationTime = effectDuration * shift;
			for (int j = 0; j < nRainbowColors; j++)
			{
				double dotDuration = 1;
				double decreaseDotDuration = 0.030;
				int barLength = total - shift;
				for (int i = 0; i < barLength; i++)
				{
					// step0: black
					innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
					effectDurationTime += effectSpeed * dotDuration;
					// step1: rise
					if(changeOrder)
					{
						innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(RainbowColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), riseSpline));
					}
					else
					{
						innerAnimation.KeyFrames.Add(new LinearColorKeyFrame(RainbowColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
					}
					effectDurationTime += effectSpeed1 * dotDuration;
					// step2: fall
					if(changeOrder)
					{
						innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), fallSpline));
					}
					else
					{
						innerAnimation.KeyFrames.Add(new LinearColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
					}
					effectDurationTime += effectDuration1 * dotDuration;
					dotDuration -= decreaseDotDuration;
				}
				// The pulse loop and this loop together run total steps with the same shrinking
				// dotDuration, so every LED in the bar spends the same time per colour whatever
				// its shift; only the frames differ.
				for (int i = barLength; i < total; i++)
				{
					// The first step after the pulses sets the colour, and no later frames are
					// added, so the LED stays lit while the remaining steps pass.
					if (i == barLength)
					{
						// step0: gap
						innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(RainbowColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
					}
					effectDurationTime += effectSpeed * dotDuration;
					// step1: rise
					effectDurationTime += effectSpeed1 * dotDuration;
					// step2: fall
					effectDurationTime += effectDuration1 * dotDuration;
					dotDuration -= decreaseDotDuration;
				}
				// step7: gap
				innerAnimation.KeyFrames.Add(new DiscreteColorKeyFrame(RainbowColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
				effectDurationTime += effectSpeed1;
				// step8: fall
				innerAnimation.KeyFrames.Add(new SplineColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime)), fallSpline));
				effectDurationTime += effectDuration1;
			}

			// Removing the start offset makes the loop length equal for every LED with the same
			// total, which keeps the bar in step as it repeats; this replaces the duration
			// estimate assigned earlier.
			effectDurationTime -= effectDuration * shift;
			innerAnimation.Duration = TimeSpan.FromSeconds(effectDurationTime);
			innerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			return innerAnimation;
		}

		private void SetupStoryboard(int index, ColorAnimationUsingKeyFrames colorAnimation, string targetName)
		{
			// The animation is named after its target brush so ColorAnimationCompleted can find
			// the slot that owns it.
			colorAnimation.Name = targetName;
			Storyboard.SetTargetName(colorAnimation, targetName);
			Storyboard.SetTargetProperty(colorAnimation, new PropertyPath(SolidColorBrush.ColorProperty));

			effectStoryboard[index] = new Storyboard();
			effectStoryboard[index].Name = targetName;
			effectStoryboard[index].Children.Add(colorAnimation);

			// Begun as controllable with this page as owner, so the later Stop(this) and
			// Remove(this) calls in ColorAnimationCompleted and ClearAllStoryboard reach it.
			effectStoryboard[index].Begin(this, true);
		}

		/// <summary>
		/// Puts count animations into one storyboard in slot index; animation i targets
		/// targetName[start + i], so the array must hold at least start + count names.
		/// </summary>
		private void SetupStoryboardMultiple(int index, ColorAnimationUsingKeyFrames[] colorAnimation, string[] targetName, int start, int count)
		{
			for (int i = 0; i < count; i++)
			{
				colorAnimation[i].Name = targetName[start + i];
				Storyboard.SetTargetName(colorAnimation[i], targetName[start + i]);
				Storyboard.SetTargetProperty(colorAnimation[i], new PropertyPath(SolidColorBrush.ColorProperty));
			}
			effectStoryboard[index] = new Storyboard();
			for (int i = 0; i < count; i++)
			{
				// The storyboard name ends up as the last target name; ColorAnimationCompleted
				// only looks up slots started by SetupStoryboard, so this name is not used for
				// that lookup.
				effectStoryboard[index].Name = targetName[start + i];
				effectStoryboard[index].Children.Add(colorAnimation[i]);
			}
			effectStoryboard[index].Begin(this, true);
		}

		/// <summary>
		/// Stop ends the animations and Remove releases the storyboard's clocks on this page; the
		/// slot is then nulled so later code sees it as empty.
		/// </summary>
		private void ClearAllStoryboard()
		{
			for (int i = 0; i < 3; i++)
			{
				if (effectStoryboard[i] != null)
				{
					effectStoryboard[i].Stop(this);
					effectStoryboard[i].Remove(this);
					effectStoryboard[i] = null;
				}
			}
		}

		/// <summary>
		/// Start of a zone inside the target name arrays. The left array holds Logo at 0 to 3,
		/// AeroBlade at 4 to 19 and FrostBlade at 20 to 27; the right array holds FrostBlade at 0
		/// to 7, AeroBlade at 8 to 23 and Logo at 24 to 27. Any other area, such as All, starts at
		/// 0.
		/// </summary>
		private int AreaLEDStart(DisplayCardModel.AreaType area, bool left)
		{
			int start = 0;
			if (left)
			{
				if(area==DisplayCardModel.AreaType.FrostBlade)
				{
					start = logoLEDs + areoBladeLEDs;
				}
				else if(area==DisplayCardModel.AreaType.AeroBlade)
				{
					start = logoLEDs;
				}
			}
			else
			{
				if(area==DisplayCardModel.AreaType.Logo)
				{
					start = frostBladeLEDs + areoBladeLEDs;
				}
				else if(area==DisplayCardModel.AreaType.AeroBlade)
				{
					start = frostBladeLEDs;
				}
			}
			return start;
		}
		/// <summary>
		/// Exclusive end of a zone in the same layout; any other area, such as All, runs to 28.
		/// Example: AeroBlade in the left array spans 4 up to 20.
		/// </summary>
		private int AreaLEDEnd(DisplayCardModel.AreaType area, bool left)
		{
			int end = totalLEDs;
			if (left)
			{
				if(area==DisplayCardModel.AreaType.Logo)
				{
					end = logoLEDs;
				}
				else if(area==DisplayCardModel.AreaType.AeroBlade)
				{
					end = logoLEDs + areoBladeLEDs;
				}
			}
			else
			{
				if(area==DisplayCardModel.AreaType.FrostBlade)
				{
					end = frostBladeLEDs;
				}
				else if(area==DisplayCardModel.AreaType.AeroBlade)
				{
					end = frostBladeLEDs + areoBladeLEDs;
				}
			}
			return end;
		}
		/// <summary>
		/// Maps an LED index to a position where each pair of AeroBlade entries, which the name
		/// arrays list in upper/lower pairs, shares one position, and later zones shift down by 8.
		/// Example (left): 4 and 5 both give 4, 6 and 7 give 5, and 20 gives 12, so the 28 LEDs
		/// become 20 positions.
		/// </summary>
		private int DoubleAeroBladeConvert(int index, bool left)
		{
			int result = index;
			if (left)
			{
				if(index>= logoLEDs && index<logoLEDs+areoBladeLEDs)
				{
					result -= (index - logoLEDs + 1) / 2;
				}
				else if(index >= logoLEDs + areoBladeLEDs)
				{
					result -= areoBladeLEDs / 2;
				}
			}
			else
			{
				if(index>= (frostBladeLEDs) && index <(frostBladeLEDs + areoBladeLEDs))
				{
					result -= (index - frostBladeLEDs + 1) / 2;
				}
				else if(index >= (frostBladeLEDs + areoBladeLEDs))
				{
					result -= areoBladeLEDs / 2;
				}
			}

			return result;
		}
		/// <summary>
		/// Name of the brush registered for a zone; All and any other value fall back to the shared
		/// AnimatedBrush.
		/// </summary>
		private string AreaAnimationBrush(DisplayCardModel.AreaType area)
		{
			if(area==DisplayCardModel.AreaType.Logo)
			{
				return "AniLogoBrush";
			}
			else if(area==DisplayCardModel.AreaType.AeroBlade)
			{
				return "AniAreoBrush";
			}
			else if(area==DisplayCardModel.AreaType.FrostBlade)
			{
				return "AniFrostBrush";
			}
			return "AnimatedBrush";
		}
		/// <summary>
		/// Sets a fixed colour with no animation. The brushes exist only after InitAnimatedBrush,
		/// which Model_PropertyChanged runs before SetupEffect.
		/// </summary>
		private void SetAreaColor(DisplayCardModel.AreaType area, Color color)
		{
			if(area==DisplayCardModel.AreaType.Logo)
			{
				brLogo.Color = color;
			}
			else if(area==DisplayCardModel.AreaType.AeroBlade)
			{
				brAreo.Color = color;
			}
			else if(area==DisplayCardModel.AreaType.FrostBlade)
			{
				brFrost.Color = color;
			}
			else
			{
				animatedBrush.Color = color;
			}
		}
		/// <summary>
		/// Builds and starts the animations for one effect. story chooses the storyboard slot for
		/// the single-brush effects; the random, BreathingRainbow, SequentialRainbow, Wave and
		/// Snake effects always use fixed slots and brush names and ignore area and story.
		/// </summary>
		private void SetupEffect(
				DisplayCardModel.Effect eff,
				int speed,
				int duration1,
				int direction,
				Color color,
				DisplayCardModel.AreaType area,
				int story)
		{
			switch (eff)
			{
				case DisplayCardModel.Effect.Breathing:
					{
						ColorAnimationUsingKeyFrames innerAnimation = SetupBreathingEffect(
							false, // variableColor,
							speed,
							duration1,
							color,
							0, // repeat
							0  // shift
						);
						SetupStoryboard(story, innerAnimation, AreaAnimationBrush(area));
					}
					break;
				case DisplayCardModel.Effect.BreathingRandom:
					{
						ColorAnimationUsingKeyFrames []innerAnimation = new ColorAnimationUsingKeyFrames[3];
						for (int j = 0; j < 3; j++)
						{
							innerAnimation[j] = SetupBreathingEffect(
								false, // variableColor,
								9 - rnd.Next(randomSpeed[j]),
								rnd.Next(randomDuration[j]),
								RainbowColorTable[rnd.Next(nRainbowColors)],
								randomBreathing[j],
								0  // shift
							);
						}
						// Slot order must match the per-zone random tables and the slot lookup in
						// ColorAnimationCompleted: 0 FrostBlade, 1 AeroBlade, 2 Logo.
						SetupStoryboard(0, innerAnimation[0], "AniFrostBrush");
						SetupStoryboard(1, innerAnimation[1], "AniAreoBrush");
						SetupStoryboard(2, innerAnimation[2], "AniLogoBrush");
					}
					break;
				case DisplayCardModel.Effect.BreathingRainbow:
					{
						ColorAnimationUsingKeyFrames[] innerAnimation = new ColorAnimationUsingKeyFrames[3];
						for (int i = 0; i < 3; i++)
						{
							innerAnimation[i] = SetupBreathingEffect(
								true, // variableColor,
								speed,
								duration1,
								color,
								0, // repeat
								i
							);
						}
						// Shifts 0, 1 and 2 give FrostBlade, AeroBlade and Logo starting rainbow
						// colours one table entry apart.
						SetupStoryboardMultiple(0, innerAnimation, targetNameLeft, 0, 3);
					}
					break;
				case DisplayCardModel.Effect.Heartbeat:
					{
						ColorAnimationUsingKeyFrames innerAnimation1 = SetupHeartbeatEffect(
							false, // variableColor,
							speed,
							duration1,
							color
						);
						SetupStoryboard(story, innerAnimation1, AreaAnimationBrush(area));
					}
					break;
				case DisplayCardModel.Effect.Blink:
					{
						ColorAnimationUsingKeyFrames innerAnimation = SetupBlinkEffect(
							false, // variableColor,
							speed,
							duration1,
							color,
							0
						);
						SetupStoryboard(story, innerAnimation, AreaAnimationBrush(area));
					}
					break;
				case DisplayCardModel.Effect.BlinkRandom:
					{
						ColorAnimationUsingKeyFrames [] innerAnimation = new ColorAnimationUsingKeyFrames[3];
						for (int j = 0; j < 3; j++)
						{
							innerAnimation[j] = SetupBlinkEffect(
								false, // variableColor,
								9 - rnd.Next(randomSpeed[j]),
								rnd.Next(randomDuration[j]),
								RainbowColorTable[rnd.Next(nRainbowColors)],
								randomBlink[j]
							);
						}
						SetupStoryboard(0, innerAnimation[0], "AniFrostBrush");
						SetupStoryboard(1, innerAnimation[1], "AniAreoBrush");
						SetupStoryboard(2, innerAnimation[2], "AniLogoBrush");
					}
					break;
				case DisplayCardModel.Effect.ParallelRainbow:
					{
						ColorAnimationUsingKeyFrames innerAnimation2 = SetupRainbowEffect(
							0, // startTime
							speed,
							duration1
						);
						SetupStoryboard(story, innerAnimation2, AreaAnimationBrush(area));
					}
					break;
				case DisplayCardModel.Effect.SequentialRainbow:
					{
						double[] durationSpeedTable = { 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, 8.0, 9.0, 11.0, 13.0 };
						ColorAnimationUsingKeyFrames[] innerAnimation2 = new ColorAnimationUsingKeyFrames[totalLEDs];
						// Each LED starts one speed step after the previous one along the name
						// array; at speed 9 that is 0.02 s, so the 28th LED lags 0.54 s.
						double increaseTime = durationSpeedTable[9 - speed] * 10 / 1000.0;
						for (int i = 0; i < totalLEDs; i++)
						{
							innerAnimation2[i] = SetupRainbowEffect(
								increaseTime * i,
								speed,
								duration1
							);
						}
						// direction 1 walks the LEDs in the right-array order, and any other value
						// in the left-array order.
						SetupStoryboardMultiple(0, innerAnimation2, direction == 1 ? targetLEDNameRight : targetLEDNameLeft, 0, totalLEDs);
					}
					break;
				case DisplayCardModel.Effect.Wave:
					{
						ColorAnimationUsingKeyFrames[] innerAnimation2 = new ColorAnimationUsingKeyFrames[3];
						for (int i = 0; i < 3; i++)
						{
							innerAnimation2[i] = SetupWaveEffect(
								false, // variableColor,
								i,
								speed,
								duration1,
								color
							);
						}
						SetupStoryboardMultiple(0, innerAnimation2, direction == 1 ? targetNameRight : targetNameLeft, 0, 3);
					}
					break;
				case DisplayCardModel.Effect.RainbowStack:
					{
						// Direction 0 uses the left layout. Positions go through
						// DoubleAeroBladeConvert so both LEDs of an AeroBlade pair receive the
						// same shift. Example: AeroBlade on the left spans indices 4 to 20, which
						// become positions 4 to 12, so total is 8 and each pair gets a shift of 0
						// to 7.
						bool changeOrder = direction==0;
						int start = AreaLEDStart(area, changeOrder);
						int end = AreaLEDEnd(area, changeOrder);
						int start1 = DoubleAeroBladeConvert(start, changeOrder);
						int end1 = DoubleAeroBladeConvert(end, changeOrder);
						ColorAnimationUsingKeyFrames[] innerAnimation = new ColorAnimationUsingKeyFrames[end-start];
						for (int i = start; i < end; i++)
						{
							int shift = DoubleAeroBladeConvert(i, changeOrder);
							innerAnimation[i - start] = SetupRainbowStack(
								shift-start1,
								end1-start1,
								speed
							);
						}
						// The animations were built for indices start to end, so the same start
						// and count pick the matching names from the chosen array.
						SetupStoryboardMultiple(story, innerAnimation, changeOrder==true ? targetLEDNameLeft : targetLEDNameRight, start, end-start);
					}
					break;
				case DisplayCardModel.Effect.Snake:
					{
						// Each LED pulses through the twelve meteor colours with linear fades,
						// starting one lead-in after the previous LED. Example: speed 9 gives a
						// 0.02 s lead-in, a 0.08 s rise and a 1.64 s gap, 1.74 s per colour and
						// 20.88 s in total.
						double[] durationSpeedTable = { 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, 8.0, 9.0, 11.0, 13.0 };
						ColorAnimationUsingKeyFrames[] innerAnimation2 = new ColorAnimationUsingKeyFrames[totalLEDs];

						double effectTime = durationSpeedTable[9 - speed] * 10 / 1000.0;
						double effectSpeed1 = effectTime * 4;
						double effectSpeed = effectTime;
						double effectDuration1 = 32.0 * effectSpeed + 1.00;
						double duration = (effectTime + effectSpeed1 + effectDuration1) * nMeteorColors;
						for (int i = 0; i < totalLEDs; i++)
						{
							innerAnimation2[i] = new ColorAnimationUsingKeyFrames();
							innerAnimation2[i].Duration = TimeSpan.FromSeconds(duration);
							double effectDurationTime = effectSpeed * i;
							for (int j = 0; j < nMeteorColors; j++)
							{
								// Step1: black
								innerAnimation2[i].KeyFrames.Add(new LinearColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
								effectDurationTime += effectTime;

								// Step2: rising color
								innerAnimation2[i].KeyFrames.Add(new LinearColorKeyFrame(MeteorColorTable[j], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
								effectDurationTime += effectSpeed1;

								// Step3: falling color
								innerAnimation2[i].KeyFrames.Add(new LinearColorKeyFrame(black, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(effectDurationTime))));
								effectDurationTime += effectDuration1;
							}
							innerAnimation2[i].RepeatBehavior = RepeatBehavior.Forever;
						}
						SetupStoryboardMultiple(0, innerAnimation2, direction == 1 ? targetLEDNameRight : targetLEDNameLeft, 0, totalLEDs);
					}
					break;
				case DisplayCardModel.Effect.Risen:
					{
						// Risen always uses the left layout; each LED's offset within the zone
						// becomes its colour shift.
						int start = AreaLEDStart(area, true);
						int end = AreaLEDEnd(area, true);
						ColorAnimationUsingKeyFrames[] innerAnimation = new ColorAnimationUsingKeyFrames[end - start];
						for (int i = start; i < end; i++)
						{
							innerAnimation[i - start] = SetupRisenEffect(
								i-start,
								speed
							);
						}
						SetupStoryboardMultiple(story, innerAnimation, targetLEDNameLeft, start, end-start);
					}
					break;
				case DisplayCardModel.Effect.Off:
					// black is transparent, so Off clears the zone's brush.
					SetAreaColor(area, black);
					break;
				default:
					// Effects not listed above show the chosen colour as a steady fill.
					SetAreaColor(area, color);
					break;
			}
		}

		private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SimulateLightingEffect")
			{
				// Times the whole rebuild; the result is written to the log below.
				Stopwatch sw = Stopwatch.StartNew();
				// Old storyboards must be cleared first, otherwise they would keep driving the
				// same brushes as the new ones.
				ClearAllStoryboard();
				ResetLEDs();
				DisplayCardModel.Effect eff = DisplayCardModel.GetEffectID(model.Area, model.EffectSelect);

				runningEffect = eff;
				// The brush and shape setup must precede SetupEffect because it registers the
				// names the storyboards target.
				InitAnimatedBrush(model.Area, eff);
				SetupEffect(eff, model.Speed, model.Duration, model.Direction, model.AreaColor, model.Area, 0);
				/*
		 * When model.area != DisplayCardModel.Area.All,
         * 1. if someone involved DoubleAeroBladeConvert or RainbowStack, need to init Path
         *    e.g. StarTrek
         * 2. Need to stop lighting instantlly, since the Storyboard.Stop doesn't working sometimes
         *    e.g. SkyDiver
         */
				if (model.Area != DisplayCardModel.AreaType.All)
				{
					// Slot 0 holds the chosen zone, so the other two zones take slots 1 and 2 in
					// order.
					int story=1;
					for (int local_area = 1; local_area <= 3; local_area++)
					{
						if (local_area != model.ConvertArea(model.Area))
						{
							DisplayCardModel.AreaType area = model.InverseConvertArea(local_area);
							// local_area 1 to 3 indexes the profile's per-zone arrays. The stored
							// effect is looked up in that zone's own list to get the index
							// GetEffectID expects.
							int effectIndex = DisplayCardModel.GetEffectIndex(area, model.CURRENTPROFILE.Effect[local_area]);
							DisplayCardModel.Effect eff1 = DisplayCardModel.GetEffectID(area, effectIndex);
							// InitAnimatedBrush prepared per-LED shapes only for the chosen zone,
							// so any other zone whose stored effect is per-LED gets its shapes and
							// names prepared here before its storyboard starts.
							if (eff1 == DisplayCardModel.Effect.RainbowStack || eff1 == DisplayCardModel.Effect.Risen)
							{
								InitTargetLEDNames();
								if (area == DisplayCardModel.AreaType.Logo)
								{
									InitLogoPaths();
									logoo.Opacity = 0;
								}
								if (area == DisplayCardModel.AreaType.AeroBlade)
								{
									InitAreoBladePaths();
									color_areoblade.Opacity = 0;
								}
								if (area == DisplayCardModel.AreaType.FrostBlade)
								{
									InitFrostBladePaths();
									color_frostblade.Opacity = 0;
								}
							}
							SetupEffect(
								eff1,
								model.CURRENTPROFILE.Speed[local_area],
								model.CURRENTPROFILE.Duration[local_area],
								model.CURRENTPROFILE.Direction[local_area],
								model.CURRENTPROFILE.EffectColor[local_area],
								area,
								story++
							);
						}
					}
				}
				sw.Stop();
				Serilog.Log.Logger.Information("SimulateLightingEffect spent: {0} ms", sw.ElapsedMilliseconds);
			}
			else if (e.PropertyName == "AreaColor")
			{
				// Keeps the picker's colour in step when the model's area colour changes.
				LColorPicker.JustSyncColor(model.AreaColor);
			}
		}

		private void InitAnimatedBrush(DisplayCardModel.AreaType area, DisplayCardModel.Effect eff)
		{
			// All counts as every zone for the per-LED setup below.
			bool allArea = area == DisplayCardModel.AreaType.All;
			bool logoLED = allArea || area == DisplayCardModel.AreaType.Logo;
			bool areoBladeLED = allArea || area == DisplayCardModel.AreaType.AeroBlade;
			bool frostBladeLED = allArea || area == DisplayCardModel.AreaType.FrostBlade;

			// Brushes are created and registered once; later calls reuse them. Names already
			// registered are skipped, and any exception from registration is caught and dropped.
			if (animatedBrush == null)
			{
				animatedBrush = new SolidColorBrush();
				animatedBrush.Color = System.Windows.Media.Color.FromArgb(0xff, 0x00, 0xff, 0x00);
				brLogo = new SolidColorBrush();
				brAreo = new SolidColorBrush();
				brFrost = new SolidColorBrush();
				try
				{
					if (this.FindName("AnimatedBrush") == null) this.RegisterName("AnimatedBrush", animatedBrush);
					if (this.FindName("AniLogoBrush") == null) this.RegisterName("AniLogoBrush", brLogo);
					if (this.FindName("AniAreoBrush") == null) this.RegisterName("AniAreoBrush", brAreo);
					if (this.FindName("AniFrostBrush") == null) this.RegisterName("AniFrostBrush", brFrost);
				}
				catch (Exception) { }
			}
			// These effects animate each zone through its own brush, so each shape is given its
			// zone brush whatever area is selected.
			if (eff == DisplayCardModel.Effect.Wave ||
					eff == DisplayCardModel.Effect.BreathingRandom ||
					eff == DisplayCardModel.Effect.BlinkRandom ||
					eff == DisplayCardModel.Effect.BreathingRainbow)
			{
				color_areoblade.Fill = brAreo;
				color_frostblade.Fill = brFrost;
				logoo.Fill = brLogo;
			}
			else
			{
				// Per-LED effects draw separate shapes over each zone; the zone's base shape is
				// hidden with opacity 0 so only those shapes show, and ResetLEDs restores it next
				// time.
				if (eff == DisplayCardModel.Effect.Snake ||
					eff == DisplayCardModel.Effect.RainbowStack ||
					eff == DisplayCardModel.Effect.SequentialRainbow ||
					eff == DisplayCardModel.Effect.Risen)
				{
					if (eff == DisplayCardModel.Effect.Snake)
					{
						// Snake walks the LEDs in its own order, so it uses a different name
						// layout from the other per-LED effects.
						InitTargetLEDNames_Snake();
					}
					else
					{
						InitTargetLEDNames();
					}
					if (logoLED)
					{
						InitLogoPaths();
						logoo.Opacity = 0;
					}
					if (areoBladeLED)
					{
						InitAreoBladePaths();
						color_areoblade.Opacity = 0;
					}
					if (frostBladeLED)
					{
						InitFrostBladePaths();
						color_frostblade.Opacity = 0;
					}
				}
				else
				{
					// All shares one animated brush across the three zones; a single zone uses its
					// own brush so the other zones can run their own animations in the other
					// slots.
					color_areoblade.Fill = (area == DisplayCardModel.AreaType.All) ? animatedBrush : brAreo;
					color_frostblade.Fill = (area == DisplayCardModel.AreaType.All) ? animatedBrush : brFrost;
					logoo.Fill = (area == DisplayCardModel.AreaType.All) ? animatedBrush : brLogo;
				}
			}
		}

		/// <summary>
		/// Creates the four Logo LED shapes once, each a copy of the logo geometry. Creation is
		/// skipped for a shape whose name is already registered, so repeated calls add nothing.
		/// Each shape is inserted before logoo in svg25, and its brush is registered as
		/// color_logo_brush_N, the name InitTargetLEDNames stores.
		/// </summary>
		private void InitLogoPaths()
		{
			int svg25Index = svg25.Children.IndexOf(logoo);
			string object_scale;
			string brush_name;
			Geometry pathGeometry = this.FindResource("logoo_path") as Geometry;
			string color_group = "color_logo_";
			for (int i = 0; i < logoLEDs; i++)
			{
				object_scale = i.ToString();
				brush_name = color_group + "brush_" + object_scale;
				if (this.FindName(color_group + object_scale) == null)
				{
					//newPath 
					Path color_path = new Path();
					color_path.Data = pathGeometry.Clone();
					color_path.Name = color_group + object_scale;

					// gradient from one corner to the opposite one
					LinearGradientBrush brush = new LinearGradientBrush();
					// Each of the four copies fades from a different corner to the opposite one,
					// so the four LEDs light different corners of the logo.
					int corner = i % 4;
					if (corner == 0)
					{
						brush.StartPoint = new System.Windows.Point(0, 0);
						brush.EndPoint = new System.Windows.Point(1, 1);
					}
					else if (corner == 1)
					{
						brush.StartPoint = new System.Windows.Point(1, 0);
						brush.EndPoint = new System.Windows.Point(0, 1);
					}
					else if (corner == 2)
					{
						brush.StartPoint = new System.Windows.Point(0, 1);
						brush.EndPoint = new System.Windows.Point(1, 0);
					}
					else
					{
						brush.StartPoint = new System.Windows.Point(1, 1);
						brush.EndPoint = new System.Windows.Point(0, 0);
					}
					brush.GradientStops = new GradientStopCollection();
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.0));
					// The transparent stop sits at 1.2, past the end of the gradient, so the far
					// corner keeps a little opacity.
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Transparent, 1.2));
					color_path.OpacityMask = brush;
					//Insert
					svg25.Children.Insert(svg25Index, color_path);
					this.RegisterName(color_group + object_scale, color_path);

					// ===========================================
					// Draw Brush
					color_path.Opacity = 0.5;
					// The brush starts transparent and is the object the per-LED storyboards
					// animate through its registered name.
					SolidColorBrush color_brush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
					if (this.FindName(brush_name) == null)
						this.RegisterName(brush_name, color_brush);
					color_path.Fill = color_brush;
				}
			}
		}

		/// <summary>
		/// Creates the 16 AeroBlade LED shapes once, as two rows of eight half-discs. Each shape's
		/// brush is registered as color_areoblade_brush_N for the storyboards.
		/// </summary>
		private void InitAreoBladePaths()
		{
			int svg30Index = svg30.Children.IndexOf(color_areoblade);
			/***********************************************************************
			* AreoBlade Path
			***********************************************************************/
			string object_scale;
			string brush_name;
			Geometry pathGeometry = (Geometry)this.FindResource("color_areoblade_path");
			string color_group = "color_areoblade_";

			for (int i = 0; i < areoBladeLEDs; i++)
			{
				object_scale = i.ToString();
				brush_name = color_group + "brush_" + object_scale;
				if (this.FindName(color_group + object_scale) == null)
				{
					//newPath 
					Path color_path = new Path();

					StreamGeometry streamGeometry = new StreamGeometry();
					streamGeometry.FillRule = FillRule.EvenOdd;

					using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
					{
						streamGeometryContext.BeginFigure(new System.Windows.Point(119, 59), isFilled: true,isClosed:true);
						streamGeometryContext.ArcTo(new System.Windows.Point(0, 59), new System.Windows.Size(60, 60), 180, false, SweepDirection.Counterclockwise, false, true);
					}
					streamGeometry.Freeze();
					color_path.Data = streamGeometry;

					// Shapes 8 to 15 are mirrored vertically and shifted by the 60-unit radius,
					// forming the second row beneath the first.
					if (i>=8)
					{
						TransformGroup transformGroup = new TransformGroup();
						ScaleTransform flipTransform = new ScaleTransform();
						flipTransform.ScaleY = -1;
						TranslateTransform translatetransform = new TranslateTransform();
						translatetransform.Y = 60;
						transformGroup.Children.Add(flipTransform);
						transformGroup.Children.Add(translatetransform);
						color_path.RenderTransform = transformGroup;
					}
					color_path.Name = color_group + object_scale;

					RadialGradientBrush brush = new RadialGradientBrush();
					// The radial mask centre moves one eighth of the width per LED: mod 0 gives
					// 0.0625 and mod 7 gives 0.9375, so each of the eight shapes in a row lights
					// its own column.
					int mod = i % 8;
					brush.Center = new System.Windows.Point(0.0625 + mod * 0.125, 1);
					brush.RadiusX = 0.3125;
					brush.RadiusY = 1;
					brush.GradientOrigin = new System.Windows.Point(0.0625 + mod * 0.125, -0.2);
					brush.GradientStops = new GradientStopCollection();
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.0));
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Transparent, 0.6));
					color_path.OpacityMask = brush;
					Canvas.SetLeft(color_path, 175);
					// Shapes 8 to 15 sit 60 units lower than the first eight.
					Canvas.SetTop(color_path, 37 + 60 * (i < 8 ? 0 : 1));
					//Insert
					svg30.Children.Insert(svg30Index, color_path);
					this.RegisterName(color_group + object_scale, color_path);

					// ===========================================
					// Draw brush
					color_path.Opacity = 0.5;
					SolidColorBrush color_brush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
					if (this.FindName(brush_name) == null)
						this.RegisterName(brush_name, color_brush);
					color_path.Fill = color_brush;
				}
			}
		}

		/// <summary>
		/// Creates the eight FrostBlade LED shapes once as overlapping 160 by 160 ellipses at the
		/// same spot; each brush is registered as color_frostblade_brush_N.
		/// </summary>
		private void InitFrostBladePaths()
		{
			int svg30Index = svg30.Children.IndexOf(color_frostblade);
			/***********************************************************************
			 * FrostBlade Path
			 ***********************************************************************/
			this.FindResource("color_frostblade_path");

			string object_scale;
			string brush_name;

			string color_group = "color_frostblade_";
			for (int j = 0; j < frostBladeLEDs; j++)
			{
				object_scale = j.ToString();
				brush_name = color_group + "brush_" + object_scale;
				if (this.FindName(color_group + object_scale) == null)
				{
					//newPath 
					Ellipse color_path = new Ellipse();

					color_path.Width = 160; // 320*0.5;
					color_path.Height = 160; // 320*0.5;
					color_path.Name = color_group + object_scale;

					RadialGradientBrush brush = new RadialGradientBrush();
					brush.Center = new System.Windows.Point(0.5, 0);
					brush.RadiusX = 0.5;
					brush.RadiusY = 1;
					brush.GradientOrigin = new System.Windows.Point(0.5, 0.35);
					// Rotating the radial mask 45 degrees per LED gives each of the eight shapes
					// its own eighth of the circle.
					RotateTransform rotateTransform = new RotateTransform(45 * j);
					rotateTransform.CenterX = 0.5;
					rotateTransform.CenterY = 0.5;
					brush.RelativeTransform = rotateTransform;
					brush.GradientStops = new GradientStopCollection();
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.0));
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Gray, 0.15));
					brush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Transparent, 0.5));
					color_path.OpacityMask = brush;
					Canvas.SetLeft(color_path, 120+199.996);
					Canvas.SetTop(color_path, 16.998);

					//Insert
					svg30.Children.Insert(svg30Index, color_path);
					this.RegisterName(color_group + object_scale, color_path);

					// ===========================================
					// Draw brush
					color_path.Opacity = 0.5;
					SolidColorBrush color_brush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
					if (this.FindName(brush_name) == null)
						this.RegisterName(brush_name, color_brush);
					color_path.Fill = color_brush;
				}
			}

		}
		/// <summary>
		/// Right order is FrostBlade 0 to 7, then AeroBlade, then Logo 0 to 3; the left array gets
		/// the same names reversed. AreaLEDStart and AreaLEDEnd assume this layout.
		/// </summary>
		private void InitTargetLEDNames()
		{
			int index = 0;
			for (int i = 0; i < frostBladeLEDs; i++)
			{
				string color_group = "color_frostblade_";
				int object_scale = i;
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
			for (int i = 0; i < areoBladeLEDs; i++)
			{
				string color_group = "color_areoblade_";
				// Interleaves the two AeroBlade rows: i = 0, 1, 2, 3 give 0, 8, 1, 9, so each
				// column's upper and lower shapes are adjacent, the pairing DoubleAeroBladeConvert
				// collapses.
				int object_scale = i / 2 + areoBladeLEDs / 2 * (i & 1);
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
			for (int i = 0; i < logoLEDs; i++)
			{
				string color_group = "color_logo_";
				int object_scale = i;
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
		}
		/// <summary>
		/// Snake order runs Logo 0 to 3, then AeroBlade 7 down to 0, then 8 to 15, then FrostBlade
		/// 7 down to 0 (indices 4 to 11, 12 to 19 and 20 to 27); the left array is the reverse.
		/// </summary>
		private void InitTargetLEDNames_Snake()
		{
			int index = 0;
			for (int i = 0; i < logoLEDs; i++)
			{
				string color_group = "color_logo_";
				int object_scale = i;
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
			for (int i = 0; i < areoBladeLEDs; i++)
			{
				string color_group = "color_areoblade_";
				int object_scale = i < areoBladeLEDs/2 ? areoBladeLEDs/2-1-i : i;
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
			for (int i = 0; i < frostBladeLEDs; i++)
			{
				string color_group = "color_frostblade_";
				int object_scale = frostBladeLEDs - i - 1;
				string name = string.Format("{0}brush_{1}", color_group, object_scale);
				targetLEDNameRight[index] = name;
				targetLEDNameLeft[totalLEDs - index - 1] = name;
				index++;
			}
		}

		/// <summary>
		/// Restores the base zone shapes' opacities, which per-LED effects set to 0.
		/// </summary>
		private void ResetLEDs()
		{
			logoo.Opacity = 0.8;
			color_areoblade.Opacity = 1.0;
			color_frostblade.Opacity = 0.5;
		}

		/*******************************************/
		/***                                     ***/
		/***           Color Picker              ***/
		/***                                     ***/
		/*******************************************/

		public ICommand ColorPickerCommand
		{
			// Each read returns a new HandleCommand bound to ColorPickerAction.
			get { return new HandleCommand(ColorPickerAction); }
		}

		private void ColorPickerAction(object parameter)
		{
			System.Console.WriteLine(parameter);
			Color color;
			// Accepts a Color directly or any value whose text ColorConverter can parse, such as a
			// colour name or a # hex form; text it cannot parse makes ConvertFromString throw.
			if (parameter is Color)
			{
				color = (Color)parameter;
			}
			else
			{
				color = (Color)ColorConverter.ConvertFromString(parameter.ToString());
			}
			// With ZoneSync on, the colour goes to all three zones; otherwise only to the selected
			// zone.
			if (model.ZoneSync || model.ZoneSelect == ZoneType.Logo) { model.LogoColor = color; }
			if (model.ZoneSync || model.ZoneSelect == ZoneType.AeroBlade) { model.AeroBladeColor = color; }
			if (model.ZoneSync || model.ZoneSelect == ZoneType.FrostBlade) { model.FrostBladeColor = color; }
		}

		//chose color
		public void PickerColor(object sender, EventArgs e)
		{
		}

		//"OnOpenManager" Function
		public void OnOpenManager(object sender, RoutedEventArgs e)
		{
			// The current settings are stored first so the manager works with the latest values of
			// the active profile.
			model.StoreCurrentProfile();
			OpenProfileManager(model.CURRENTPROFILEID);
		}
		//"OnOpenManager" Function
		private void OpenProfileManager(string curProfile)
		{
			// The manager dialog returns after it requests a follow-up dialog through
			// MW.CurrentDialogType, with the profile concerned in TmpString and the profile to
			// reselect in TmpString2. Each branch runs that dialog, then reopens the manager
			// recursively and returns, so the closing cleanup runs only in the innermost call,
			// once the manager has closed without a request.
			if (_profileManager == null)
			{
				_profileManager = new DialogService(typeof(ProfileManagerView));
			}
			MainWindow MW = (MainWindow)Application.Current.MainWindow;
			MW.showMask(true);
			_profileManager.OpenDialog<DialogResults>(new ProfileManagerViewModel("Profile Manager", false, curProfile), Application.Current.MainWindow);
			if (MW.CurrentDialogType != CommonFunction.OnDialogType.None)
			{
				if (MW.CurrentDialogType == CommonFunction.OnDialogType.CreateLightingProfileDialog)
				{
					MW.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;
					if (_createProfile == null)
					{
						_createProfile = new DialogService(typeof(CreateLightingProfileView));
					}
					string tmpName = MW.TmpString;
					// The new profile dialog is seeded with the stored profile named by TmpString.
					CreateLightingProfileViewModel createProfileViewModel = new CreateLightingProfileViewModel("Create New Profile", LightingProfileManager.GetProfile(tmpName));
					_createProfile.OpenDialog<DialogResults>(createProfileViewModel, Application.Current.MainWindow);
					_createProfile = null;

					//recall ProfileManager
					if (MW.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
					{
						MW.CurrentDialogType = CommonFunction.OnDialogType.None;
						OpenProfileManager(MW.TmpString2);
						return;
					}
				}
				else if (MW.CurrentDialogType == CommonFunction.OnDialogType.EditProfileDialog)
				{
					MW.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;
					if (_editProfile == null)
					{
						_editProfile = new DialogService(typeof(EditNameView));
					}
					EditNameViewModel editNameViewModel = new EditNameViewModel
					{
						Name = MW.TmpString
					};
					EditNameModel result = _editProfile.OpenDialog<EditNameModel>(editNameViewModel, Application.Current.MainWindow);
					if (result != null)
					{
						LightingProfileManager.UpdateProfileName(MW.TmpString, result.Name);
						// If the renamed profile is the one to reselect, the reselect name follows
						// the rename.
						if (MW.TmpString == MW.TmpString2) { MW.TmpString2 = result.Name; }
					}
					MW.TmpString = null;

					//recall ProfileManager
					if (MW.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
					{
						MW.CurrentDialogType = CommonFunction.OnDialogType.None;
						OpenProfileManager(MW.TmpString2);
						return;
					}

				}
				else if (MW.CurrentDialogType == CommonFunction.OnDialogType.ConfirmRemovalDialog)
				{
					MW.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;
					if (_confirmRemoval == null)
					{
						_confirmRemoval = new DialogService(typeof(ConfirmRemovalView));
					}
					ConfirmRemovalViewModel confirmRemovalViewModel = new ConfirmRemovalViewModel("Confirm Remove Profile", MW.TmpString);
					var result = _confirmRemoval.OpenDialog<DialogResults>(confirmRemovalViewModel, Application.Current.MainWindow);
					// The profile is deleted only when the user confirms with Yes.
					if (result == DialogResults.Yes)
					{
						LightingProfileManager.DeleteProfile(MW.TmpString);
					}
					MW.TmpString = null;

					//recall ProfileManager
					if (MW.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
					{
						MW.CurrentDialogType = CommonFunction.OnDialogType.None;
						OpenProfileManager(MW.TmpString2);
						return;
					}

				}

			}

			MW.CurrentDialogType = CommonFunction.OnDialogType.None;
			MW.TmpString = null;
			MW.showMask(false);
			string[] newProfileNameList = LightingProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
			// This compares array references, not contents, so a freshly built array counts as
			// changed and the list is rebuilt.
			if (newProfileNameList != PROFILENAMES)
			{
				PROFILENAMES = newProfileNameList;
				ListProfiles();
				for (int i = 0; i < newProfileNameList.Length; i++)
				{
					// Combo entries sit one position after their profile index because entry 0 is
					// the create-profile item.
					if (newProfileNameList[i] == MW.TmpString2) { CustUserComboBox.SelectedIndex = i + 1; }
				}
			}

		}
		//"OnCustUserChanged" Function
		public void OnCustUserChanged(object sender, RoutedEventArgs e)
		{
			// Ignores events from any control other than the profile combo box.
			if (CustUserComboBox != sender as ComboBox)
			{
				return;
			}
			// Entry 0 creates a profile. Items.Count includes that entry, so with N profiles it is
			// N + 1 and creation is refused once N reaches ProfileMaxCount.
			if ((sender as ComboBox).SelectedIndex == 0)
			{
				if (CustUserComboBox.Items.Count > LightingProfileManager.ProfileMaxCount)
				{
					CustUserComboBox.SelectedIndex = prevProfileIndex;
					return;
				}
				else
				{
					model.StoreCurrentProfile();
					if (_createProfile == null)
					{
						_createProfile = new DialogService(typeof(CreateLightingProfileView));
					}
					MainWindow MW = (MainWindow)Application.Current.MainWindow;
					MW.showMask(true);
					_createProfile.OpenDialog<DialogResults>(new CreateLightingProfileViewModel("Create New Profile", model.GetCurrentProfile()), Application.Current.MainWindow);
					MW.showMask(false);

					string[] newProfileNameList = LightingProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
					// A longer list means a profile was added; index Length is the last entry of
					// the rebuilt list. Otherwise the earlier selection comes back.
					if (newProfileNameList.Length > PROFILENAMES.Length)
					{
						PROFILENAMES = newProfileNameList;
						ListProfiles();
						CustUserComboBox.SelectedIndex = newProfileNameList.Length;
					}
					else
					{
						CustUserComboBox.SelectedIndex = prevProfileIndex;
					}
				}
			}
			else if (PROFILENAMES != null)
			{
				// Converts the combo index back to a PROFILENAMES index by removing the create
				// entry; out-of-range values change nothing.
				int profileIndex = (sender as ComboBox).SelectedIndex - 1;
				if (profileIndex >= 0 && profileIndex < PROFILENAMES.Length)
				{
					// The outgoing profile's settings are stored before CURRENTPROFILEID switches
					// to the new one.
					model.StoreCurrentProfile();
					model.CURRENTPROFILEID = PROFILENAMES[profileIndex];
				}
			}
			prevProfileIndex = CustUserComboBox.SelectedIndex;

		}

		/*******************************************/
		/*                                         */
		/*              Profile Manager            */
		/*                                         */
		/*******************************************/
		public string[] PROFILENAMES
		{
			get;
			private set;
		}

		private void ListProfiles()
		{
			// Entry 0, the create item, is kept, and all profile entries after it are rebuilt.
			while (CustUserComboBox.Items.Count > 1) { CustUserComboBox.Items.RemoveAt(1); }
			for (int i = 0; i < PROFILENAMES.Length; i++)
			{
				// A first profile named Default is shown with its localised name, while
				// PROFILENAMES keeps the stored name, so selection lookups still match.
				if (i == 0 && PROFILENAMES[i] == "Default") { CustUserComboBox.Items.Add(Strings.ResourceManager.GetString("DEFAULT", TranslationSource.Instance.CurrentCulture)); continue; }
				CustUserComboBox.Items.Add(PROFILENAMES[i]);
			}
		}

		public void SelectVGACard(string strVGAName)
		{
			if (LightingProfileManager.Current != null)
			{
				PROFILENAMES = LightingProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
				ListProfiles();
				// Defaults to entry 1, the first profile; if several names match the stored id,
				// the last match wins.
				int Index = 1;
				for (int i = 0; i < PROFILENAMES.Length; i++)
				{
					// The saved id is looked up for the current display card index.
					if (PROFILENAMES[i] == AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId[AppConfigModel.GlobalSettings.DisplayCardIndex]) { Index = i + 1; }
				}
				CustUserComboBox.SelectedIndex = Index;
			}
		}

		public void SelectLightPanel(object sender, EventArgs e)
		{
			(sender as StackPanel).Opacity = 0.3;
		}

		public void ComboBox_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
		{

			// Finds the editable text box in the combo's template; it is null when the template
			// has none, and then nothing happens.
			TextBox myTextBox = (sender as ComboBox).Template.FindName("PART_EditableTextBox", (sender as ComboBox)) as TextBox;
			if (myTextBox != null)
			{
				// A click that lands on the text box toggles the drop-down, so clicking the text
				// opens or closes the list.
				if (VisualTreeHelper.HitTest(myTextBox, (e as MouseButtonEventArgs).GetPosition(myTextBox)) != null)
				{
					(sender as ComboBox).IsDropDownOpen = !(sender as ComboBox).IsDropDownOpen;
				}
			}
		}


		/*******************************************/
		/*                                         */
		/*            Save and Close Profile       */
		/*                                         */
		/*******************************************/

		// Saving specific lighting profile
		public void Close()
		{
			// Stores the active profile's settings before all profiles are saved; model may be
			// null here, and then only the save runs.
			model?.StoreCurrentProfile();
			LightingProfileManager.SaveProfiles(null);
		}
	}
}
