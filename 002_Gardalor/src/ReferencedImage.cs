using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Gardalor {
  /// <summary>
  /// Represents a referenced image.
  /// To release the resources this object uses, you must call the Dispose method.
  /// </summary>
  public class ReferencedImage : IReferencedData, IDisposable {
    readonly DateTime _timestamp;
    readonly Size _size;
    readonly int _stride;
    readonly int _bitPerPixel;
    readonly IReferencedBytes _referencedBytes;

    volatile bool _disposed;


    /// <summary>
    /// Screenshot generation time on the NVR
    /// </summary>
    public DateTime Timestamp { 
      get { 
        CheckDisposed(); 
        return _timestamp; 
      }
    }
    /// <summary>
    /// Image size in pixels
    /// </summary>
    public Size Size { 
      get { 
        CheckDisposed(); 
        return _size; 
      }
    }
    /// <summary>
    /// Image row population
    /// </summary>
    public int Stride {
      get {
        CheckDisposed();
        return _stride;
      }
    }
    /// <summary>
    /// Number of bits needed to display one pixel
    /// </summary>
    public int BitPerPixel {
      get {
        CheckDisposed();
        return _bitPerPixel;
      }
    }
    /// <summary>
    /// Bytes and their source
    /// </summary>
    public IReferencedBytes ReferencedBytes {
      get {
        CheckDisposed();
        return _referencedBytes;
      }
    }


    /// <summary>
    /// Creates a referenced image
    /// </summary>
    public static ReferencedImage CreateReferenced(DateTime timestamp, Size size, int stride, int bitPerPixel, IReferencedBytes referencedBytes) {
      return new ReferencedImage(timestamp, size, stride, bitPerPixel, referencedBytes);
    }

    private ReferencedImage(DateTime timestamp, Size size, int stride, int bitPerPixel, IReferencedBytes referencedBytes) {
      if (referencedBytes == null) {
        throw new ArgumentNullException("referencedBytes");
      }
      
      _timestamp = timestamp;
      _size = size;
      _stride = stride;
      _bitPerPixel = bitPerPixel;
      _referencedBytes = referencedBytes.CreateReferencedBytesCopy();
    }

    /// <summary>
    /// Performs a dispose operation
    /// </summary>
    public void Dispose() {
      _referencedBytes.Dispose();
      _disposed = true;
    }
    /// <summary>
    /// Create referenced data copy
    /// </summary>
    public IReferencedData CreateReferencedCopy() {
      return CreateReferencedImageCopy();
    }

    /// <summary>
    /// Creates a copy with overlapping data
    /// </summary>
    public ReferencedImage CreateReferencedImageCopy() {
      CheckDisposed();
      return new ReferencedImage(Timestamp, Size, Stride, BitPerPixel, ReferencedBytes);
    }

    void CheckDisposed() {
      if (_disposed) {
        throw new ObjectDisposedException("ReadonlyImageData");
      }
    }
  }
}
