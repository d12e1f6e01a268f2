/*
 * Plain data holder pairing a reference number with an array of blob names.
 */
namespace JPK;

public class FinishUploadRequest
{
  public string ReferenceNumber { get; set; }

  public string[] AzureBlobNameList { get; set; }
}
