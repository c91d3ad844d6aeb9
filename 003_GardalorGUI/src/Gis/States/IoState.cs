namespace Gardalor.Gis.States
{
    public class IoState
    {
        public int IoNumber { get; set; }

        public IoStatus ValueStatus { get; set; }
    }
}
