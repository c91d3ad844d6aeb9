// Stand-in for the native half of the codec wrapper, which can't be had:
// the Win32, Direct3D 9/DXVA2, FFmpeg, ATL, C++ library and C++/CLI start-up
// types that the managed half names, declared empty (only reached by pointer).
using System;

internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct HRSRC__ { }
internal struct HKEY__ { }
internal struct tagRECT { }
internal struct tagVARIANT { }
internal struct _GUID { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }
internal struct _SYSTEM_INFO { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _OSVERSIONINFOEXW { }
internal struct _CPUINFO { }
internal struct EnumWindowsCallbackArgs { }
internal struct lk { }

internal struct IDirect3D9 { }
internal struct IDirect3D9Ex { }
internal struct IDirect3DDevice9 { }
internal struct IDirect3DDevice9Ex { }
internal struct IDirect3DDeviceManager9 { }
internal struct IDirect3DSurface9 { }
internal struct IDirect3DTexture9 { }
internal struct IDirectXVideoDecoder { }
internal struct IDirectXVideoDecoderService { }
internal struct IDirectXVideoProcessor { }
internal struct IDirectXVideoProcessorService { }
internal struct _DXVA_PicParams_H264 { }
internal struct _DXVA_Qmatrix_H264 { }
internal struct _DXVA_Slice_H264_Long { }
internal struct _DXVA2_ConfigPictureDecode { }

internal struct AVCodecContext { }
internal struct AVFrame { }
internal struct AVPicture { }
internal struct TlibavcodecExt { }

internal struct CH264Nalu { }
internal struct H264Decoder { }
internal struct H264Dxva2SurfaceSample { }
internal struct H264FFmpegBuffer { }
internal struct H264RandomAccess { }
internal struct SurfaceAllocatorDxVA { }
internal struct VideoDecoderDxVA { }
internal struct VideoDecoderSoftware { }
internal struct VideoProcessorDxVA { }

internal enum NALU_TYPE { }
internal enum FF_SLICE_TYPE { }
internal enum FF_FIELD_TYPE { }
internal enum FF_DXVA_MODE { FF_DXVA_MODE_NULL }
internal enum __enative_startup_state { __uninitialized }

namespace ATL
{
    internal struct ATLSTRINGRESOURCEIMAGE { }
    internal struct CAtlBaseModule { }
    internal struct CAtlException { }
    internal struct CAtlReleaseManagedClassFactories { }
    internal struct CComBSTR { }
    internal struct CComCriticalSection { }
    internal struct CComVariant { }
    internal struct CHandle { }
    internal struct CRegKey { }
    internal struct CStringData { }
    internal struct av { }
    internal struct aw { }
    internal struct ax { }
    internal struct ay { }
    internal struct ba { }
    internal struct bb { }
    internal struct bc { }
    internal struct bd { }
    internal struct be { }
    internal struct bf { }
    internal struct bg { }
    internal struct bh { }
    internal struct bi { }
    internal struct bq { }
    internal struct br { }
    internal struct bs { }
    internal struct bu { }
    internal struct bv { }
    internal struct bw { }
    internal struct bx { }
    internal struct ca { }
    internal struct cb { }
    internal struct cc { }
    internal struct dh { }
    internal struct di { }
    internal struct dj { }
    internal struct dk { }
    internal struct dl { }
    internal struct dm { }
    internal struct dn { }
    internal struct dp { }
    internal struct lg { }
    internal struct lh { }
}

namespace std
{
    internal struct _Container_base0 { }
    internal struct _Container_base12 { }
    internal struct _Container_proxy { }
    internal struct _Exception_ptr { }
    internal struct _Iterator_base0 { }
    internal struct _Iterator_base12 { }
    internal struct _Nonscalar_ptr_iterator_tag { }
    internal struct _Scalar_ptr_iterator_tag { }
    internal struct exception { }
    internal struct bt { }
    internal struct bz { }
    internal struct ce { }
    internal struct ci { }
    internal struct cj { }
    internal struct ck { }
    internal struct cl { }
    internal struct cv { }
    internal struct cw { }
    internal struct cy { }
    internal struct ff { }
    internal struct le { }
}

namespace b
{
    internal struct LanguageSupport { }

    internal class ThisModule { }

    internal class Progress
    {
        internal enum State { NotInProgress }
    }

    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; }
    }

    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}
