/*
 * Keeps a status code, its texts and a timestamp, and saves the UPO text to a file.
 */
using System;
using System.IO;
using System.Text;

namespace JPK;

public class StatusResponse
{
  public int Code { get; set; }

  public string Description { get; set; }

  public string Details { get; set; }

  public string UPO { get; set; }

  public DateTime Timestamp { get; set; }

  public bool HasUPO => this.Code == 200;

  public void SaveUPO(string path)
  {
    // Any code other than 200 returns without writing a file.
    if (!this.HasUPO)
      return;
    File.WriteAllText(path, this.UPO, Encoding.UTF8);
  }
}
