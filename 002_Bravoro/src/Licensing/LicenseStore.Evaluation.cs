/*
 * Runs a license store through a fixed sequence of checks, each turned on by a bit in Flags, and
 * ORs one StoreMode bit into Mode for every check that fails. Exceptions raised inside a check are
 * kept in ErrorLog under that check's bit. Two of the checks start timers, and their tick handlers
 * can add bits to Mode later and raise FirstCheckElapsed or SecondCheckElapsed. The caller and
 * location checks share a callerAssembly field found by walking the stack. Status runs Evaluate
 * lazily while Mode is still Unevaluated, and an unexpected exception anywhere in Evaluate
 * replaces Mode with Error.
 */
namespace Licensing
{
	internal sealed partial class LicenseStore
	{
		internal StoreMode Evaluate()
		{
			try
			{
				// Clearing ErrorLog and resetting Mode to Valid lets a repeated call start fresh.
				// Later steps only OR bits in, so every enabled check runs and its failures
				// accumulate.
				ErrorLog.Clear();
				Mode = StoreMode.Valid;
				// A failed load returns at once with LoadFailed added, so no other check runs and
				// Store.Refresh is skipped.
				if (!IsValid2())
				{
					return (Mode |= StoreMode.LoadFailed);
				}
				if ((Flags & StoreFlags.Prepare) != 0)
				{
					TryActivate();
				}
				if (ExistsInRegistry())
				{
					Mode |= StoreMode.RegistryEntryFound;
				}
				if ((Flags & StoreFlags.RecordUse) != 0)
				{
					TryValidate();
				}
				if ((Flags & StoreFlags.CheckMachine) != 0 && !MatchesMachine())
				{
					Mode |= StoreMode.MachineMismatch;
				}
				if ((Flags & StoreFlags.CheckExpiryDate) != 0)
				{
					if (global::System.DateTime.Now > ExpiryDate)
					{
						Mode |= StoreMode.Expired;
					}
				}
				if ((Flags & StoreFlags.CheckUsageMode) != 0)
				{
					// Design time and runtime are tested separately, each against its own allow
					// flag, and both set the same UsageModeNotAllowed bit.
					if (global::System.ComponentModel.LicenseManager.UsageMode == global::System.ComponentModel.LicenseUsageMode.Designtime && (Flags & StoreFlags.AllowDesignTime) == 0)
					{
						Mode |= StoreMode.UsageModeNotAllowed;
					}
					if (global::System.ComponentModel.LicenseManager.UsageMode == global::System.ComponentModel.LicenseUsageMode.Runtime && (Flags & StoreFlags.AllowRuntime) == 0)
					{
						Mode |= StoreMode.UsageModeNotAllowed;
					}
				}
				if ((Flags & StoreFlags.CheckSession) != 0)
				{
					// An active backend sets Blocked and skips RecordLaunch and the three counter
					// checks. Otherwise the launch is recorded before the limits are compared. The
					// comparisons are strict, so with TrialLimitValue 10 a LaunchCount of 10
					// passes and 11 fails.
					if (Backend.IsActive)
					{
						Mode |= StoreMode.Blocked;
					}
					else
					{
						Backend.RecordLaunch();
						if ((Flags & StoreFlags.CheckUsageCount) != 0 && Backend.LaunchCount > TrialLimitValue)
						{
							Mode |= StoreMode.UsageLimitExceeded;
						}
						if ((Flags & StoreFlags.CheckDayCount) != 0 && Backend.DaysUsed > ExpiryLimitValue)
						{
							Mode |= StoreMode.DayLimitExceeded;
						}
						if ((Flags & StoreFlags.CheckRunCount) != 0 && Backend.DaysSinceFirstRun > FeatureLimitValue)
						{
							Mode |= StoreMode.RunLimitExceeded;
						}
					}
				}
				if ((Flags & StoreFlags.LimitInstances) != 0)
				{
					try
					{
						// The semaphore's initial and maximum counts are both UserLimitValue, and
						// it is named by ProductId. WaitOne(0) tries to take a slot without
						// waiting, and on failure the handle is closed without a Release because
						// no slot was taken.
						instanceSemaphore = new SemaphoreHandle((int)UserLimitValue, (int)UserLimitValue, ProductId);
						if (!instanceSemaphore.WaitOne(0, true))
						{
							ReleaseMutex(releaseFirst: false);
							Mode |= StoreMode.TooManyInstances;
						}
					}
					catch (global::System.Exception value)
					{
						ReleaseMutex(releaseFirst: false);
						ErrorLog[StoreMode.TooManyInstances] = value;
						Mode |= StoreMode.TooManyInstances;
					}
				}
				if ((Flags & StoreFlags.UseFirstTimer) != 0)
				{
					try
					{
						// Converts DeviceLimitValue minutes to milliseconds, so 30 gives
						// 1,800,000, and passes 0 as the period.
						firstTimer = new QueueTimer((uint)(DeviceLimitValue * 1000 * 60), 0u, OnFirstTimerTick);
					}
					catch (global::System.Exception value2)
					{
						DisposeFirstTimer();
						ErrorLog[StoreMode.FirstCheckElapsed] = value2;
						Mode |= StoreMode.FirstCheckElapsed;
					}
				}
				if ((Flags & StoreFlags.UseSecondTimer) != 0)
				{
					try
					{
						// The remaining budget decides the timer shape. With ProcessorLimitValue
						// 60 and Strikes 20, remaining is 40, which gives one due time of 40
						// minutes and a period of 0. With remaining 3, the timer is due in 5
						// minutes and repeats every 5, and each tick adds 5 strikes.
						int remaining = ProcessorLimitValue - Backend.Strikes;
						if (remaining <= 0)
						{
							Mode |= StoreMode.SecondCheckElapsed;
						}
						else
						{
							int dueMinutes = 5;
							int periodMinutes = 5;
							if (remaining > 5)
							{
								dueMinutes = remaining;
								periodMinutes = 0;
							}
							secondTimer = new QueueTimer((uint)(dueMinutes * 1000 * 60), (uint)(periodMinutes * 1000 * 60), OnSecondTimerTick);
						}
					}
					catch (global::System.Exception value3)
					{
						DisposeSecondTimer();
						ErrorLog[StoreMode.SecondCheckElapsed] = value3;
						Mode |= StoreMode.SecondCheckElapsed;
					}
				}
				if ((Flags & StoreFlags.VerifyCaller) != 0 && !VerifyCallerAssembly())
				{
					Mode |= StoreMode.CallerMismatch;
				}
				if ((Flags & StoreFlags.VerifyLocation) != 0 && !VerifyAssemblyLocation())
				{
					Mode |= StoreMode.LocationUntrusted;
				}
				if ((Flags & StoreFlags.CheckEnvironment) != 0 && EnvironmentProbe.IsDetected())
				{
					Mode |= StoreMode.EnvironmentDetected;
				}
				if ((Flags & StoreFlags.CheckDenyPattern) != 0 && !PauseThenVerify())
				{
					Mode |= StoreMode.PatternNotMatched;
				}
				// Flags a clock that reads more than four hours before TrustedTime. If TrustedTime
				// is 12:00, a clock at 07:59 is flagged and one at exactly 08:00 is not.
				if ((Flags & StoreFlags.CheckClock) != 0 && TrustedTime.AddHours(-4.0).ToFileTime() > global::System.DateTime.Now.ToFileTime())
				{
					Mode |= StoreMode.ClockRolledBack;
				}
				if ((Flags & StoreFlags.CheckExpiry) != 0 && !CheckExpiry())
				{
					Mode |= StoreMode.ExpiryCheckFailed;
				}
				// Reached only when the load succeeded and nothing threw.
				Store.Refresh();
			}
			catch (global::System.Exception value4)
			{
				// Error overwrites Mode rather than being ORed in, so bits set before the
				// exception are lost.
				ErrorLog[StoreMode.Error] = value4;
				Mode = StoreMode.Error;
			}
			return Mode;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool PauseThenVerify()
		{
			// Any exception becomes false, which Evaluate reports as PatternNotMatched.
			try
			{
				return MatchesDenyPattern();
			}
			catch
			{
			}
			return false;
		}

		private bool MatchesDenyPattern()
		{
			try
			{
				// Walks a reflection chain of one static public property and then two instance
				// properties and takes the final value's text. A missing assembly, type or
				// property, or a null value, throws and is logged under PatternNotMatched.
				global::System.Reflection.Assembly assembly = global::System.Reflection.Assembly.LoadWithPartialName(StringTable.GetString2(23375));
				global::System.Type type = assembly.GetType(StringTable.GetString2(23396));
				global::System.Reflection.PropertyInfo property = type.GetProperty(StringTable.GetString2(23441), global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public);
				object value = property.GetValue(null, null);
				property = value.GetType().GetProperty(StringTable.GetString2(23456), global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public);
				object value2 = property.GetValue(value, null);
				property = value2.GetType().GetProperty(StringTable.GetString2(23471), global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public);
				object value3 = property.GetValue(value2, null);
				string text = value3.ToString();
				// CachedText holds '#'-separated entries, and each one, with a suffix appended, is
				// turned into a regex. The first regex that matches returns true.
				foreach (string text2 in CachedText.Split(new char[1] { '#' }))
				{
					string pattern = ByteHelper.ToPattern(text2 + StringTable.GetString2(23478));
					global::System.Text.RegularExpressions.Regex regex = new global::System.Text.RegularExpressions.Regex(pattern);
					if (regex.IsMatch(text))
					{
						return true;
					}
				}
			}
			catch (global::System.Exception value4)
			{
				ErrorLog[StoreMode.PatternNotMatched] = value4;
				return false;
			}
			return false;
		}

		private bool EndsWithExcludedSuffix(string assemblyName)
		{
			// The upper-cased name is tested against ten suffixes, and the first suffix it ends
			// with returns true. Assemblies matched here are skipped when the caller is searched
			// for.
			assemblyName = assemblyName.ToUpper();
			string[] array = new string[10];
			array[0] = StringTable.GetString2(23481);
			array[1] = StringTable.GetString2(23514);
			array[2] = StringTable.GetString2(23547);
			array[3] = StringTable.GetString2(23580);
			array[4] = StringTable.GetString2(23613);
			array[5] = StringTable.GetString2(23646);
			array[6] = StringTable.GetString2(23679);
			array[7] = StringTable.GetString2(23712);
			array[8] = StringTable.GetString2(23745);
			array[9] = StringTable.GetString2(23778);
			string[] array2 = array;
			foreach (string text in array2)
			{
				if (assemblyName.EndsWith(text))
				{
					return true;
				}
			}
			return false;
		}

		private void CaptureCallerAssembly()
		{
			try
			{
				// The caller is looked up only while the cache is empty. Frames run from innermost
				// outward, frames without a method or declaring type are skipped, and the first
				// assembly not excluded by suffix is kept. If none qualifies the field stays null
				// and the next call walks the stack again.
				if ((object)callerAssembly == null)
				{
					global::System.Diagnostics.StackTrace stackTrace = new global::System.Diagnostics.StackTrace(false);
					for (int i = 0; i < stackTrace.FrameCount; i++)
					{
						global::System.Reflection.MethodBase method = stackTrace.GetFrame(i).GetMethod();
						if ((object)method == null)
						{
							continue;
						}
						global::System.Type declaringType = method.DeclaringType;
						if ((object)declaringType == null)
						{
							continue;
						}
						global::System.Reflection.Assembly assembly = declaringType.Assembly;
						if (!EndsWithExcludedSuffix(assembly.GetName().FullName))
						{
							callerAssembly = assembly;
							break;
						}
					}
				}
			}
			catch
			{
			}
		}

		internal bool VerifyCallerAssembly()
		{
			try
			{
				CaptureCallerAssembly();
				// Fails when no expected name is configured or no caller was found.
				if (expectedAssemblyName != null && (object)callerAssembly != null)
				{
					global::System.Reflection.AssemblyName name = callerAssembly.GetName();
					if (MatchesAssemblyName(name))
					{
						return true;
					}
				}
			}
			catch (global::System.Exception value)
			{
				ErrorLog[StoreMode.CallerMismatch] = value;
			}
			return false;
		}

		internal bool MatchesAssemblyName(global::System.Reflection.AssemblyName assemblyName)
		{
			// Each VerifyOptions bit enables one comparison, and unset bits skip it, so with no
			// bits set any name matches. The public key token check compares the first 8 bytes.
			if ((verifyOptions & VerifyOptions.Name) != 0 && assemblyName.Name != expectedAssemblyName.Name)
			{
				return false;
			}
			if ((verifyOptions & VerifyOptions.Major) != 0 && assemblyName.Version.Major != expectedAssemblyName.Version.Major)
			{
				return false;
			}
			if ((verifyOptions & VerifyOptions.Minor) != 0 && assemblyName.Version.Minor != expectedAssemblyName.Version.Minor)
			{
				return false;
			}
			if ((verifyOptions & VerifyOptions.Build) != 0 && assemblyName.Version.Build != expectedAssemblyName.Version.Build)
			{
				return false;
			}
			if ((verifyOptions & VerifyOptions.Revision) != 0 && assemblyName.Version.Revision != expectedAssemblyName.Version.Revision)
			{
				return false;
			}
			if ((verifyOptions & VerifyOptions.PublicKeyToken) != 0 && !ByteHelper.BytesEqual(assemblyName.GetPublicKeyToken(), 0, expectedAssemblyName.GetPublicKeyToken(), 0, 8))
			{
				return false;
			}
			return true;
		}

		internal bool VerifyAssemblyLocation()
		{
			try
			{
				CaptureCallerAssembly();
				if ((object)callerAssembly == null)
				{
					return false;
				}
				// An assembly with no public key fails before its signature is checked.
				byte[] array = callerAssembly.GetName().GetPublicKey();
				if (ByteHelper.IsNullOrEmpty(array))
				{
					return false;
				}
				string location = callerAssembly.Location;
				if (IsLocationTrusted(location))
				{
					return true;
				}
			}
			catch (global::System.Exception value)
			{
				ErrorLog[StoreMode.LocationUntrusted] = value;
			}
			return false;
		}

		internal bool IsLocationTrusted(string location)
		{
			bool wasVerified = false;
			// Forces signature verification, and the result counts only when wasVerified reports
			// that the check actually ran.
			bool verified = Win32Timers.StrongNameSignatureVerificationEx(location, true, ref wasVerified);
			if (wasVerified)
			{
				return verified;
			}
			return false;
		}

		internal void OnFirstTimerTick(object sender, global::System.EventArgs e)
		{
			// The timer is deleted first, then the bit is set and subscribers are notified.
			DisposeFirstTimer();
			Mode |= StoreMode.FirstCheckElapsed;
			if (firstElapsedHandler != null)
			{
				firstElapsedHandler(this, global::System.EventArgs.Empty);
			}
		}

		internal void OnSecondTimerTick(object sender, global::System.EventArgs e)
		{
			// Adds 5 per tick to match the 5-minute period. The timer stops once Strikes reaches
			// ProcessorLimitValue.
			Backend.Strikes += 5;
			if (Backend.Strikes >= ProcessorLimitValue)
			{
				DisposeSecondTimer();
				Mode |= StoreMode.SecondCheckElapsed;
				if (secondElapsedHandler != null)
				{
					secondElapsedHandler(this, global::System.EventArgs.Empty);
				}
			}
		}

		public event global::System.EventHandler FirstCheckElapsed
		{
			// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
			// are serialized.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				firstElapsedHandler += value;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				firstElapsedHandler -= value;
			}
		}

		private void DisposeFirstTimer()
		{
			try
			{
				// Setting the field to null makes later calls do nothing, and exceptions from
				// DeleteTimer are swallowed.
				if (firstTimer != null)
				{
					firstTimer.DeleteTimer();
					firstTimer = null;
				}
			}
			catch
			{
			}
		}

		public event global::System.EventHandler SecondCheckElapsed
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				secondElapsedHandler += value;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				secondElapsedHandler -= value;
			}
		}

		private void DisposeSecondTimer()
		{
			try
			{
				if (secondTimer != null)
				{
					secondTimer.DeleteTimer();
					secondTimer = null;
				}
			}
			catch
			{
			}
		}

		private void ReleaseMutex(bool releaseFirst)
		{
			try
			{
				if (instanceSemaphore != null)
				{
					if (releaseFirst)
					{
						// Passing releaseFirst true returns a held slot before closing. Evaluate
						// passes false on its failure paths because no slot was taken there.
						instanceSemaphore.Release(1);
					}
					instanceSemaphore.Close();
					instanceSemaphore = null;
				}
			}
			catch
			{
			}
		}

		public StoreMode Status
		{
			get
			{
				// The first read triggers a full Evaluate, and later reads return the cached Mode.
				EnsureEvaluated();
				return Mode;
			}
		}

		public global::System.Exception GetException(StoreMode mode)
		{
			// Returns null when the value stored for mode is not an Exception.
			return ErrorLog[mode] as global::System.Exception;
		}

		internal void EnsureEvaluated()
		{
			if (Mode == StoreMode.Unevaluated)
			{
				Evaluate();
			}
		}
	}
}
