using System.Collections.Generic;

namespace JPK;

/// <summary>
/// One entry of InitUploadSignedResponse.RequestToUploadFileList: where and how one encrypted part
/// is put into the blob storage. Wyslij reads the same values from the raw response text.
/// </summary>
public class RequestToUploadFileList
{
  public string BlobName { get; set; }

  public string FileName { get; set; }

  public string Url { get; set; }

  public string Method { get; set; }

  /// <summary>
  /// Headers to send with the upload, as {"Key":...,"Value":...} pairs.
  /// </summary>
  public List<KeyValuePair<string, string>> HeaderList { get; set; }
}
