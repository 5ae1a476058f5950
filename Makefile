# Builds the launcher, its log library, the tests and the stand-ins in stubs/, and runs the tests
# with Mono. Every mono run gets the Windows API stand-in through MONO_CONFIG and LD_LIBRARY_PATH,
# and finds the takeown.exe and icacls.exe stand-ins on PATH.
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
RUNNER = $(NUGET_PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
TESTS = tests/MediaEvravelStart.Tests/bin/Debug/net48/MediaEvravelStart.Tests.dll
STUBS = $(CURDIR)/stubs
LAUNCHER = src/MediaEvravelStart/bin/Debug/net48
UPDATER = stubs/server/MediaEvravel/Update/MediaEvravelUpdate.exe
DLLMAP = $(foreach dll,kernel32 user32 user32.dll gdi32,<dllmap dll="$(dll)" target="libwinapi.so"/>)

export MONO_IOMAP = all
export MONO_CONFIG = $(STUBS)/bin/mono.config
export LD_LIBRARY_PATH := $(STUBS)/bin:$(LD_LIBRARY_PATH)
export PATH := $(STUBS):$(PATH)

.PHONY: build test start

build: stubs/bin/libwinapi.so stubs/bin/mono.config $(UPDATER)
	dotnet build tests/MediaEvravelStart.Tests/MediaEvravelStart.Tests.csproj
	cp $(UPDATER) $(LAUNCHER)/MediaEvravel.exe

$(UPDATER): stubs/standin.cs
	mcs -out:$@ $<

stubs/bin/libwinapi.so: stubs/winapi.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $<

stubs/bin/mono.config: /etc/mono/config Makefile
	mkdir -p stubs/bin
	sed 's|</configuration>|$(DLLMAP)</configuration>|' $< > $@

test: build
	xvfb-run -a mono $(RUNNER) $(TESTS)

# Serves stubs/server as the update server on 127.0.0.1:8765 while the launcher runs.
start: build
	python3 -m http.server 8765 --bind 127.0.0.1 --directory stubs/server & SERVER=$$!; \
	sleep 1; xvfb-run -a mono $(LAUNCHER)/MediaEvravelStart.exe; STATUS=$$?; \
	kill $$SERVER; exit $$STATUS
