/*
 * Downloads, lists, looks up and saves session recordings over /recordings routes. The download is
 * the involved path. It supplies a response callback that builds a RecordingFileModel from a file
 * name and the content stream. It also turns 403 and 404 WebExceptions into result entities
 * instead of throwing. Each sync method hands its Async counterpart to RunSynchronous.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Local;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models.Shared.Models;
using RemoteDesktopManager.Business;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<RecordingFileModel> DownloadRecording(Guid recordingId)
		{
			return this.RunSynchronous(this.DownloadRecordingAsync(recordingId));
		}

		public async Task<InfoDataEntity<RecordingFileModel>> DownloadRecordingAsync(Guid recordingId)
		{
			try
			{
				var url = $"/recordings/{recordingId}/download";

				// The callback reads the raw response instead of parsing JSON, because the body is
				// the recording file itself.
				return await this.GetInfoDataRequest<RecordingFileModel>(url, response =>
				{
					var result = new RecordingFileModel();

					// The server's Content-Disposition name is used when present. Otherwise a name
					// is built from the current UTC time and an extension chosen from the content
					// type. The format yyyy-M-d_H-m-s has no zero padding, so month 3 at hour 9
					// stays as 3 and 9.
					if (response.Content.Headers.ContentDisposition != null)
					{
						result.FileName = response.Content.Headers.ContentDisposition.FileName;
					}
					else
					{
						result.FileName = $"Recording_{DateTime.UtcNow:yyyy-M-d_H-m-s}.{GetExtension(response.Content.Headers.ContentType.ToString())}";
					}

					// The stream is placed in the model as is, and the caller reads it from there.
					result.Content = response.Content.ReadAsStream();
					return Task.FromResult(new InfoDataEntity<RecordingFileModel>(result));

				}).ConfigureAwait(false);
			}
			catch (WebException ex)
			{
				// Only a WebException carrying an HttpWebResponse is mapped. 403 becomes
				// SaveResult.InvalidPermissions and 404 becomes SaveResult.NotFound. Any other
				// status, or a response of another type, is rethrown unchanged.
				var wr = ex.Response as HttpWebResponse;
				if (wr != null)
				{
					if (wr.StatusCode == HttpStatusCode.Forbidden)
					{
						return new InfoDataEntity<RecordingFileModel>(new SaveInfoEntity(SaveResult.InvalidPermissions));
					}

					if (wr.StatusCode == HttpStatusCode.NotFound)
					{
						return new InfoDataEntity<RecordingFileModel>(new SaveInfoEntity(SaveResult.NotFound));
					}
				}

				throw;
			}			
		}

		public InfoMultipleDataEntity<SessionRecordingEpisodeEntity> GetRecordingEpisodes(SessionRecordingFilter filter)
		{
			return this.RunSynchronous(this.GetRecordingEpisodesAsync(filter));
		}

		public Task<InfoMultipleDataEntity<SessionRecordingEpisodeEntity>> GetRecordingEpisodesAsync(SessionRecordingFilter filter)
		{
			// The filter is passed to GetInfoMultipleDataRequest together with the route.
			return this.GetInfoMultipleDataRequest<SessionRecordingEpisodeEntity>($"/recordings", filter);
		}

		public InfoDataEntity<SessionRecordingUrl> GetRecordings(Guid recordingId)
		{
			return this.RunSynchronous(this.GetRecordingsAsync(recordingId));
		}

		public Task<InfoDataEntity<SessionRecordingUrl>> GetRecordingsAsync(Guid recordingId)
		{
			return this.GetInfoDataRequest<SessionRecordingUrl>($"/recordings/{recordingId}");
		}

		public SaveInfoEntity SaveRecording(SaveRecordingModel model)
		{
			return this.RunSynchronous(this.SaveRecordingAsync(model));
		}

		public Task<SaveInfoEntity> SaveRecordingAsync(SaveRecordingModel model)
		{
			return this.PostRequest<SaveRecordingModel>($"recordings", model);
		}

		/// <summary>
		/// Any content type other than application/daldevel.trp yields webm, including an unknown
		/// one.
		/// </summary>
		private static string GetExtension(string mimeType)
		{
			if (mimeType == "application/daldevel.trp")
			{
				return "trp";
			}

			return "webm";
		}
	}
}
