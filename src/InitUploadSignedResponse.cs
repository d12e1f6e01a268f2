/*
 * Plain data holder for a reference number, a timeout in seconds and per-file upload entries.
 */
using System.Collections.Generic;

namespace JPK;

public class InitUploadSignedResponse
{
  public string ReferenceNumber { get; set; }

  public int TimeoutInSec { get; set; }

  public List<RequestToUploadFileList> RequestToUploadFileList { get; set; }
}
