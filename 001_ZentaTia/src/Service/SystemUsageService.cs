/*
 * Runs a background loop that, until the host's stopping token is cancelled, raises
 * GPUInformationHandler with a new GPUInformationModel and then waits LOGFrequency seconds.
 */
using Microsoft.Extensions.Hosting;
using ZentaTia.Models;
using ZentaTia.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace ZentaTia.Service
{
    public class SystemUsageService : BackgroundService
    {
        private int periodTime = AppConfigModel.GlobalSettings.AppSettings.LOGFrequency * 1000;
        public delegate void EventHandler<T>(object sender, T e);
        public event EventHandler<GPUInformationModel> GPUInformationHandler;
        public SystemUsageService()
        {
        }
        
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            return Task.Factory.StartNew(async () =>
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    try
                    {
                        // Exceptions from any listener are swallowed here so one bad handler does
                        // not end the loop.
                        if (GPUInformationHandler != null) GPUInformationHandler(this, new GPUInformationModel());
                    }
                    catch (Exception)
                    {
                    }
                    // A failing listener still waits out the interval, so the loop does not spin.
                    try
                    {
                        // The interval is read from settings on each pass, so a changed
                        // LOGFrequency applies at the next wait; e.g. 5 gives 5000 ms. Cancelling
                        // the token ends the wait early, and the loop test then exits.
                        await Task.Delay(AppConfigModel.GlobalSettings.AppSettings.LOGFrequency * 1000, stoppingToken);
                    }
                    catch (Exception)
                    {
                    }
                }
            }, stoppingToken);
        }
    }
}
