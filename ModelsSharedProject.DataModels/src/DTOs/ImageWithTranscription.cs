/*
 * Pairs an image with its transcription, the last spoken line and a cancellation source.
 */
using System.Threading;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class ImageWithTranscription
    {
        public string ImageSource { get; set; }
        public string Transcription { get; set; }
        public int LastLineNumberSpoken { get; set; }
        public CancellationTokenSource TtsCts { get; set; }
    }
}
