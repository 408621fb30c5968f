using System;
using System.IO;
using System.Net;

namespace Installer.Executable.Utilities
{
   /// <summary>
   /// Použití této asynchronní metody je
   /// - maximální nezatížení nití (výkon)
   ///   - lepší než BackgroundWorker, který je základní technologií asynchronních úloh ve vizuálních aplikacích
   ///   - lepší než BeginInvoke apod.
   /// - oddělení UI a stahování/čtení (žádný blokující kód a nemusí se používat Invoke, ani synchronizace (lock, semaphore, ...))
   /// - postup pro volání
   ///   - předpoklad jsou metody volající v UI metody udělané jako async (request.ReadHttpAsync(...))
   ///   - volající metoda používá await na odchycení výstupu pro pokud se má něco volat pak na zavolání funkce v UI nití.
   /// </summary>
   public static class AsyncByteReadWebRequest
   {
      /// <summary>
      /// totalBytes comes from Content-Length and is -1 when the server sends no length.
      /// </summary>
      public delegate void ProgressCallback(Int64 bytesRead, Int64 totalBytes);
      /// <summary>
      /// error is null on normal completion and holds the WebException when getting the response
      /// fails, or the exception of a failed read of the body.
      /// </summary>
      public delegate void FinishedCallback(Exception error);

      /// <summary>
      /// Returns at once; both callbacks run later on thread-pool threads, so UI code must marshal
      /// back itself. writeStream is not checked for null and must support Position.
      /// </summary>
      public static void ReadHttpAsync(Uri uri, Stream writeStream, ProgressCallback progressCallback, FinishedCallback finishedCallback)
      {
         if (uri == null)
            throw new ArgumentNullException("uri");

         if (progressCallback == null)
            throw new ArgumentNullException("progressCallback");

         if (finishedCallback == null)
            throw new ArgumentNullException("finishedCallback");

         var request = (HttpWebRequest)HttpWebRequest.Create(uri);

         var rs = new RequestState
         {
            Request = request,
            ProgressCallback = progressCallback,
            FinishedCallback = finishedCallback,
            WriteStream = writeStream
         };

         // The request state travels as the async state and carries everything later callbacks
         // need.
         request.BeginGetResponse(RespCallback, rs);
      }

      private class RequestState
      {
         public RequestState()
         {
            // Each read fills at most 1024 bytes, so progress is reported about once per kilobyte.
            this.BufferSize = 1024;
            this.ReadBuffer = new Byte[this.BufferSize];
         }

         public Int32 BufferSize { get; private set; }
         public Byte[] ReadBuffer { get; private set; }
         public WebRequest Request { get; set; }
         public Stream ResponseStream { get; set; }
         public ProgressCallback ProgressCallback { get; set; }
         public FinishedCallback FinishedCallback { get; set; }
         public HttpWebResponse Response { get; set; }
         public Stream WriteStream { get; set; }
      }

      private static void RespCallback(IAsyncResult ar)
      {
         var myRequestState = (RequestState)ar.AsyncState;
         WebRequest req = myRequestState.Request;
         try
         {
            myRequestState.Response = (HttpWebResponse)req.EndGetResponse(ar);
            var responseStream = myRequestState.Response.GetResponseStream();
            myRequestState.ResponseStream = responseStream;

            // begin reading from the HTTP response stream
            responseStream.BeginRead(myRequestState.ReadBuffer, 0, myRequestState.BufferSize, ReadCallBack, myRequestState);
         }
         catch (WebException e)
         {
            // Only WebException is routed to the callback here; other exceptions are not caught.
            myRequestState.FinishedCallback(e);
         }
      }

      private static void ReadCallBack(IAsyncResult asyncResult)
      {
         var myRequestState = (RequestState)asyncResult.AsyncState;
         Stream responseStream = myRequestState.ResponseStream;
         try
         {
            // EndRead returning 0 marks the end of the response body.
            int bytesRead = responseStream.EndRead(asyncResult);

            if (bytesRead > 0)
            {
               myRequestState.WriteStream.Write(myRequestState.ReadBuffer, 0, bytesRead);

               // progressCallback method call
               myRequestState.ProgressCallback(myRequestState.WriteStream.Position, myRequestState.Response.ContentLength);

               // then continue reading the stream asynchronously
               responseStream.BeginRead(myRequestState.ReadBuffer, 0, myRequestState.BufferSize, ReadCallBack, myRequestState);
            }
            else
            {
               // Only the response stream is closed; the write stream stays open and remains the
               // caller's to dispose.
               responseStream.Close();
               myRequestState.FinishedCallback(null);
            }
         }
         catch (Exception e)
         {
            // A failed read (e.g. a dropped connection) also closes the response and ends the
            // download with its error.
            responseStream.Close();
            myRequestState.FinishedCallback(e);
         }
      }
   }
}
