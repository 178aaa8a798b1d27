/*
 * Holds a fixed list of tip lines and picks one at random on each ShowNewText call. The pick is
 * stored in ScrolledText, which raises a property-changed notification for bound views, and is
 * also returned to the caller.
 */
using GalaSoft.MvvmLight;
using System;

namespace Talvoto.BeatMyTeam.Mobile.ViewModels
{
    public class GameLoadingViewModel : ViewModelBase
    {
        /// <summary>
        /// One Random per instance, created in the constructor, so successive calls draw from a
        /// single sequence.
        /// </summary>
        Random rand;
        public string[] ScrollText = new string[]
        {
            "Create the best collection of football stars",
            "Open card packs to get Messi, Ronaldo & other legends",
            "Collect players from the top 20 football competitions globally",
            "Upgrade your cards to get more points when they score",
            "Join fantasy-football daily contests!",
            "Use boosters in your contest lineup to beat your opponents",
            "Play Card Battle and take your rivals' cards.",
            "Invite your friends and compete against them."
        };

        private string _scrolledText;
        public string ScrolledText
        {
            get { return _scrolledText; }
            set
            {
                _scrolledText = value;
                RaisePropertyChanged(() => ScrolledText);
            }
        }

        public GameLoadingViewModel()
        {
            rand = new Random();
        }

        public string ShowNewText()
        {
            // The upper bound of Next is exclusive, so r runs from 0 to 7 across the eight lines,
            // and the same line can come up twice in a row.
            int r = rand.Next(0, ScrollText.Length);
            ScrolledText = ScrollText[r];
            return ScrollText[r];
        }
    }
}
