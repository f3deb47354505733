/*
 * Declares the contract for logging plain messages and the start, success and failure of URL
 * requests.
 */
namespace Google
{
	internal interface IGALogger
	{
		void log(string data);
		void logStartRequest(string url);
		void logSuccessfulRequest(string url);
		void logFailedRequest(string url, string error);
	}
}
