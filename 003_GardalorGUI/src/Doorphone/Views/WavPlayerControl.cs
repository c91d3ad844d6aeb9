/*
 * Plays a WAV resource named by the Source URI through a SoundPlayer, either once or looping
 * depending on IsForeverMode. Playback starts and stops as a side effect of coercing Source. The
 * _isPlaying flag tracks whether a sound was started, so repeated coercions of the same URI do not
 * restart it.
 */
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Markup;
using System.Windows.Resources;

namespace Gardalor.GUI.Doorphone.Views
{
    public class WavPlayerControl : UserControl
    {
        private bool _isForeverMode;
        private readonly SoundPlayer _player = new SoundPlayer();
        private bool _isPlaying = false;

        public bool IsForeverMode
        {
            get { return _isForeverMode; }
            set
            {
                if (_isForeverMode != value)
                {
                    // Switching mode while playing stops the sound and starts the same stream
                    // again in the new mode. When nothing is playing, only the flag changes.
                    if (_isPlaying)
                    {
                        _player.Stop();
                        if (value)
                            _player.PlayLooping();
                        else
                            _player.Play();
                    }
                    _isForeverMode = value;
                }
            }
        }

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(WavPlayerControl),
                                                                                               new PropertyMetadata(null, OnSourcePropertyChanged, CoerceSource));

        private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs CoerceSource. Setting a new URI coerces once before this callback, which
            // starts playback. It coerces again here, but _isPlaying is now true and Source
            // already equals the URI, so nothing restarts.
            d.CoerceValue(SourceProperty);
        }

        private static object CoerceSource(DependencyObject d, object value)
        {
            var player = (WavPlayerControl) d;
            var sourceUri = value as Uri;
            // A null URI stops playback and clears the flag, so the next non-null URI always
            // starts.
            if (sourceUri == null)
            {
                player._player.Stop();
                player._isPlaying = false;
            }
            else if (!player._isPlaying || !player.Source.Equals(sourceUri))
            {
                StreamResourceInfo streamInfo = Application.GetResourceStream(sourceUri);
                // If no resource stream is returned, nothing plays and _isPlaying keeps its old
                // value.
                if (streamInfo != null)
                {
                    player._player.Stream = streamInfo.Stream;
                    if (player.IsForeverMode)
                        player._player.PlayLooping();
                    else
                        player._player.Play();
                    player._isPlaying = true;
                }
            }
            // The value is returned unaltered; coercion is used only for its playback effects.
            return value;
        }
    }
}
