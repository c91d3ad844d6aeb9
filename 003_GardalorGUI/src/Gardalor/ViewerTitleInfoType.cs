namespace Gardalor
{
    public enum ViewerTitleInfoType
    {
        FrameInfo,
        Debug,
        StaticticCalculateTestParams,
        AlarmInfo,
        ForUnifiedLogArchive,
        CameraName
    }
}
