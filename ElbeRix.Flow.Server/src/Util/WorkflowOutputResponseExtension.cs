/*
 * Bridges workflow output and the web response. ToWorkflowOutputResponse reads the Data, FileType
 * and FileName entries from a trinket space into a WorkflowOutputResponse. The two identical
 * WriteWorkflowResponseToHttpResponse overloads, one for HttpResponseBase and one for
 * HttpResponse, set the content type, optionally add a download header, write the body and close
 * the output stream.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Server.Services.Models;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Server.Util
{
  public static class WorkflowOutputResponseExtension
  {
    public static async ValueTask<WorkflowOutputResponse> ToWorkflowOutputResponse(this ITrinketSpace trinketSpace)
    {
      var trinket = await trinketSpace.Read("Data");
      var trinketFiletype = await trinketSpace.Read("FileType");
      // FileType and FileName are read as strings, and the fourth constructor argument is passed
      // as null.
      var filetype = trinketFiletype.AsString().ToString();
      var trinketFileName = await trinketSpace.Read("FileName");
      var filename = trinketFileName.AsString().ToString();

      return new WorkflowOutputResponse(trinket, filetype, filename, null);
    }

    public async static Task WriteWorkflowResponseToHttpResponse(this WorkflowOutputResponse output, HttpResponseBase response)
    {
      response.BufferOutput = true;
      response.ContentType = output.ContentType;
      // The attachment header is added only for a non-empty file name, so an empty name sends the
      // content without a Content-Disposition header.
      if (!string.IsNullOrEmpty(output.FileName))
      {
        response.AddHeader("Content-Disposition", "attachment; filename=" + output.FileName);
      }
      await output.Write(response.OutputStream).ConfigureAwait(false);
      response.OutputStream.Close();
    }

    public async static Task WriteWorkflowResponseToHttpResponse(this WorkflowOutputResponse output, HttpResponse response)
    {
      response.BufferOutput = true;
      response.ContentType = output.ContentType;
      if (!string.IsNullOrEmpty(output.FileName))
      {
        response.AddHeader("Content-Disposition", "attachment; filename=" + output.FileName);
      }
      await output.Write(response.OutputStream).ConfigureAwait(false);
      response.OutputStream.Close();
    }
  }
}
