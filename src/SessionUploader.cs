/*
 * Uploads one API's session as a coroutine that waits on the response frame by frame, then records
 * the outcome in uploadSuccessful, uploadResult and lastFailureResponse. A failed upload is
 * written to a new GUID-named file in the uploader's folder. UploadSavedSessions later sends each
 * such file and deletes only those that arrive.
 */
using System.Collections;
using System.IO;
using GameCommon;
using GameMetricsApi;

/// <summary>
/// Sends an API's session; a session that does not arrive is saved in a folder of its own under the
/// data directory, to be sent again by UploadSavedSessions.
/// </summary>
public class SessionUploader {
	public enum Result {
		Success,
		ConnectivityError,
		ServerError
	}

	public bool uploadSuccessful;
	public Result uploadResult;
	public INetworkResponse lastFailureResponse;

	private IAPI api;
	private string folder;

	public SessionUploader(IAPI api, string folder) {
		this.api = api;
		this.folder = folder;
	}

	public IEnumerator UploadSession() {
		var session = api.SerializeSession();
		if (session == null) {
			// Having no session counts as success, and nothing is saved.
			SetResult(null);
			yield break;
		}
		var response = api.UploadSession(session);
		while (!response.isFinished) {
			yield return null;
		}
		if (!response.ok) {
			File.WriteAllText(Path.Combine(DeviceUtils.GetDataDirectory(folder), System.Guid.NewGuid() + ".json"), session);
		}
		SetResult(response.ok ? null : response);
	}

	public IEnumerator UploadSavedSessions() {
		INetworkResponse failure = null;
		foreach (var file in Directory.GetFiles(DeviceUtils.GetDataDirectory(folder))) {
			var response = api.UploadSession(File.ReadAllText(file));
			while (!response.isFinished) {
				yield return null;
			}
			if (response.ok) {
				File.Delete(file);
			} else {
				failure = response;
			}
		}
		// Only the last failure is kept; an empty folder gives Success.
		SetResult(failure);
	}

	private void SetResult(INetworkResponse failure) {
		uploadSuccessful = failure == null;
		// Status 0 means the server was not reached and gives ConnectivityError; any other
		// failure, such as a 500, gives ServerError.
		uploadResult = failure == null ? Result.Success : failure.status == 0 ? Result.ConnectivityError : Result.ServerError;
		lastFailureResponse = failure;
	}
}
