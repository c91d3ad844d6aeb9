namespace Gardalor.GUI
{
  public struct DeltaHolderEnum
  {
    public const double DayFour     = 4.0;
    public const double DayThree    = 3.0;
    public const double DayTwo      = 2.0;
    public const double DayTwoHalf  = 2.5;
    public const double DayOne      = 1.0;
    public const double DayOneHalf  = 1.5;

    //this time intervals is part of one day   
    public const double Hour12      = 0.5; //delta = 0.5 day = 12 h
    public const double Hour6       = 0.25; //delta = 1/4 day = 6 h
    public const double Hour4       = 1.0 / 6.0; 
    public const double Hour2       = 1.0 / 12.0;
    public const double Hour1       = 1.0 / 24.0;

    public const double Minuts30    = 1.0 / 48.0;
    public const double Minuts15    = 1.0 / 96.0;

    //When width of DateTimeLine Control is very big we will use this small db.
    public const double Minuts10    = 1.0 / 144.0;
    public const double Minuts8     = 1.0 / 180.0;
    public const double Minuts6     = 1 / 240.0;
    public const double Minuts4     = 1 / 360.0;

    public const double Minuts2     = 1.0 / 720.0;
  }
}
