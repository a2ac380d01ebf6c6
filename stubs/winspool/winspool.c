/*
 * Stand-in for the Windows print spooler (winspool.drv: OpenPrinterA, EnumFormsA, ClosePrinter) and for the two
 * kernel32.dll string calls PrinterFunction makes on the form names it gets back (lstrlenA, lstrcpyA).
 * Mono maps both libraries here (PrinterFunction.dll.config).
 *
 * The printers and their paper forms come from a plain text settings file named by the environment variable
 * WINSPOOL_PRINTERS, read again on every OpenPrinterA:
 *
 *   ; comment
 *   [printer name]
 *   form name = width, height        (thousandths of a millimetre, as EnumForms reports them)
 *
 * EnumFormsA level 1 writes one FORM_INFO_1 of eight 32-bit values per form as a 32-bit process sees it:
 * Flags, pName, Size.cx, Size.cy, ImageableArea left, top, right, bottom. The caller holds pName in an int, so
 * it is a small handle (open printer, form) that lstrlenA and lstrcpyA here turn back into the name; it stays
 * valid until ClosePrinter.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_LEVEL 124
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PRINTER_NAME 1801
#define FORM_INFO_1_SIZE 32

struct form { char *name; int cx, cy; };
struct printer { int open, count; struct form *forms; };

static struct printer *printers;
static int nprinters;

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s)) s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
	return s;
}

/* Reads the forms of the printer named name into p; 0 when the file or the printer is not there. */
static int load_printer(const char *name, struct printer *p)
{
	const char *path = getenv("WINSPOOL_PRINTERS");
	char line[1024], *s, *eq;
	int found = 0, in = 0, cx, cy;
	FILE *f;

	if (path == NULL || (f = fopen(path, "r")) == NULL) return 0;
	while (fgets(line, sizeof line, f) != NULL) {
		s = trim(line);
		if (*s == '[' && s[strlen(s) - 1] == ']') {
			s[strlen(s) - 1] = 0;
			in = strcasecmp(trim(s + 1), name) == 0;
			found |= in;
		} else if (in && (eq = strchr(s, '=')) != NULL && sscanf(eq + 1, " %d , %d", &cx, &cy) == 2) {
			*eq = 0;
			p->forms = realloc(p->forms, (p->count + 1) * sizeof(struct form));
			p->forms[p->count].name = strdup(trim(s));
			p->forms[p->count].cx = cx;
			p->forms[p->count].cy = cy;
			p->count++;
		}
	}
	fclose(f);
	return found;
}

static struct printer *printer_of(intptr_t h)
{
	if (h < 1 || h > nprinters || !printers[h - 1].open) return NULL;
	return &printers[h - 1];
}

/* Name handle: open printer slot in the high 16 bits, form number from 1 in the low 16 bits. */
static const char *name_of(int h)
{
	struct printer *p = printer_of((h >> 16) & 0x7fff);
	int i = (h & 0xffff) - 1;
	return p != NULL && i >= 0 && i < p->count ? p->forms[i].name : NULL;
}

static void release(struct printer *p)
{
	int i;
	for (i = 0; i < p->count; i++) free(p->forms[i].name);
	free(p->forms);
	memset(p, 0, sizeof *p);
}

int ClosePrinter(intptr_t hPrinter)
{
	struct printer *p = printer_of(hPrinter);
	if (p == NULL) { errno = ERROR_INVALID_HANDLE; return 0; }
	release(p);
	return 1;
}

int OpenPrinterA(const char *pPrinterName, intptr_t *phPrinter, void *pDefault)
{
	int slot;
	for (slot = 0; slot < nprinters && printers[slot].open; slot++)
		;
	if (slot == 0x7fff) { errno = ERROR_INVALID_HANDLE; return 0; }
	if (slot == nprinters) {
		printers = realloc(printers, (nprinters + 1) * sizeof(struct printer));
		memset(&printers[nprinters++], 0, sizeof(struct printer));
	}
	if (pPrinterName == NULL || !load_printer(pPrinterName, &printers[slot])) {
		release(&printers[slot]);
		errno = ERROR_INVALID_PRINTER_NAME;
		return 0;
	}
	printers[slot].open = 1;
	*phPrinter = slot + 1;
	return 1;
}

int EnumFormsA(intptr_t hPrinter, int Level, int32_t *pForm, int cbBuf, int *pcbNeeded, int *pcReturned)
{
	struct printer *p = printer_of(hPrinter);
	int i;

	*pcReturned = 0;
	if (p == NULL) { errno = ERROR_INVALID_HANDLE; return 0; }
	if (Level != 1) { errno = ERROR_INVALID_LEVEL; return 0; }
	*pcbNeeded = p->count * FORM_INFO_1_SIZE;
	if (cbBuf < *pcbNeeded) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
	for (i = 0; i < p->count; i++) {
		int32_t *f = pForm + 8 * i;
		f[0] = 0;                                   /* FORM_USER */
		f[1] = (int32_t)(hPrinter << 16 | (i + 1)); /* pName */
		f[2] = p->forms[i].cx;
		f[3] = p->forms[i].cy;
		f[4] = 0;
		f[5] = 0;
		f[6] = p->forms[i].cx;
		f[7] = p->forms[i].cy;
	}
	*pcReturned = p->count;
	return 1;
}

int lstrlenA(int lpString)
{
	const char *s = name_of(lpString);
	return s != NULL ? (int)strlen(s) : 0;
}

/* Real lstrcpyA returns lpString1; here nonzero on success, 0 for an unknown handle. */
int lstrcpyA(char *lpString1, int lpString2)
{
	const char *s = name_of(lpString2);
	if (s == NULL) return 0;
	strcpy(lpString1, s);
	return 1;
}
